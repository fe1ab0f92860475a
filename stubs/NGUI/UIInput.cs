// Stand-in for NGUI's UIInput (NGUI stand-in): holds the typed text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
