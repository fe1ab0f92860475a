// Stand-in for NGUI's UISprite (NGUI stand-in): holds its sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// Sizing to the sprite's pixels has nothing to do without an atlas.
	public void MakePixelPerfect()
	{
	}
}
