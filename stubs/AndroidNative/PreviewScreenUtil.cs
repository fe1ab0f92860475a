// Stand-in for the Android plug-in's PreviewScreenUtil (an object's rectangle on the screen).
using UnityEngine;

public static class PreviewScreenUtil
{
	/// <summary>The screen rectangle of the object's renderer bounds, seen by the main camera.</summary>
	public static Rect getObjectBounds(GameObject go)
	{
		Bounds bounds = go.GetComponent<Renderer>().bounds;
		Vector3 min = Camera.main.WorldToScreenPoint(bounds.min);
		Vector3 max = Camera.main.WorldToScreenPoint(bounds.max);
		return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}
}
