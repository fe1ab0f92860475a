// Stand-in for NGUI's UIWidget (NGUI stand-in): the base of labels and sprites, holding color and alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}
