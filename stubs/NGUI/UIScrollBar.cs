// Stand-in for NGUI's UIScrollBar (NGUI stand-in): holds a value between 0 and 1.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	// Redrawing the foreground has nothing to do without visuals.
	public void ForceUpdate()
	{
	}
}
