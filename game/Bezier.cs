/*
 * Evaluates a quadratic Bezier curve from three control points: GetPoint blends them as (1-t)²p0 +
 * 2(1-t)t·p1 + t²p2 with t clamped to 0..1, and GetVelocity turns the derivative into a Grid-space
 * direction, so Grid must be set first. With Reset's points (1,0,0), (2,0,0), (3,0,0), t = 0.5
 * gives (2,0,0).
 */
using UnityEngine;

public class Bezier 
{
    public Vector3[] Points;
    public Transform Grid;

    public Bezier()
    {
        Points = new Vector3[3] {Vector3.zero, Vector3.zero, Vector3.zero };
    }
    public void Reset()
    {
        Points = new Vector3[3] { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f)};
    }
	public Vector3 GetPoint (float t)
	{ 
        return GetPoint(Points[0], Points[1], Points[2], t);
	}
    public Vector3 GetVelocity(float t)
    {
        // Subtracting Grid.position removes the translation, leaving only the rotated and scaled
        // derivative.
        return this.Grid.TransformPoint(GetFirstDerivative(Points[0], Points[1], Points[2], t)) - this.Grid.position;
	}
	public Vector3 GetDirection (float t) 
	{
		return GetVelocity(t).normalized;
	}
    public Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * p1 + t * t * p2;
    }
        

    public Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
    }

}
