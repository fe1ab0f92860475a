// Stand-in for NGUI's TweenPosition (NGUI stand-in): moves localPosition from `from` to `to` over `duration`.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	float mFactor;

	void Update()
	{
		mFactor += Time.unscaledDeltaTime / duration;
		if (mFactor >= 1f)
		{
			mFactor = 1f;
			enabled = false;
		}
		// Motion is linear here; NGUI also shapes the factor with its animation curve.
		transform.localPosition = Vector3.Lerp(from, to, mFactor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tp = go.GetComponent<TweenPosition>();
		if (tp == null)
			tp = go.AddComponent<TweenPosition>();
		tp.from = go.transform.localPosition;
		tp.to = pos;
		tp.duration = duration;
		tp.mFactor = 0f;
		tp.enabled = true;
		return tp;
	}
}
