/*
 * Builds a flat ribbon mesh along a path. Initialize resets all state and places the first pair of
 * edge vertices. Each AddTriangles call appends another pair and joins it to the previous one with
 * two triangles. BuildMesh copies the lists into a Mesh. The U coordinate grows with the distance
 * travelled times uvPerUnit, so the texture repeats along the length. Initialize must come first,
 * because the triangle indices refer to the previous pair.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MeshBuilder
{
    [Range(3, 20)]
    public int CurveStep = 10;
    [Range(0.1f, 10.0f)]
    public float Width = 1.0f;
    [Range(0.1f, 1.0f)]
    public float uvPerUnit = 0.5f;

    private List<Vector2> uv = new List<Vector2>();
    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector3> normals = new List<Vector3>();
    private List<int> triangles = new List<int>();

    private float uvLength = 0;
    private float distance = 0;
    private Vector3 previousPos;

    public MeshBuilder() { }

    public void Initialize(Vector3 startPosition, Quaternion startRotation)
    {
        uvLength = 0;
        distance = 0;
        previousPos = startPosition;

        uv.Clear();
        vertices.Clear();
        normals.Clear();
        triangles.Clear();

        AddVertices(startPosition, startRotation);
    }

    private void AddVertices(Vector3 position, Quaternion rotation)
    {
        // Offsets half the width along the rotation's left axis, placing the two vertices on
        // either side of position, e.g. Width 1 gives ±0.5 units. Normals face the rotation's up;
        // V is 1 on the left edge and 0 on the right.
        Vector3 pos = rotation * Vector3.left * Width * 0.5f;

        vertices.Add(position + pos);
        vertices.Add(position - pos);

        pos = rotation * Vector3.up;
        normals.Add(pos);
        normals.Add(pos);

        uv.Add(new Vector2(uvLength, 1));
        uv.Add(new Vector2(uvLength, 0));
    }

    public void AddTriangles(Vector3 position, Quaternion rotation)
    {
        distance += Vector3.Distance(previousPos, position);
        uvLength = distance * uvPerUnit;
        previousPos = position;

        AddVertices(position, rotation);

        // Indices count-4 and count-3 are the previous left and right vertices, count-2 and
        // count-1 the new ones; the triangles (prevL, newL, prevR) and (prevR, newL, newR) cover
        // the quad between them.
        triangles.Add(vertices.Count - 4);
        triangles.Add(vertices.Count - 2);
        triangles.Add(vertices.Count - 3);

        triangles.Add(vertices.Count - 3);
        triangles.Add(vertices.Count - 2);
        triangles.Add(vertices.Count - 1);
    }

    /// <summary>
    /// Vertices are assigned before triangles so every index is in range when the triangles are
    /// set; RecalculateBounds updates the bounds to the new vertices.
    /// </summary>
    public void BuildMesh(Mesh mesh)
    {
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateBounds();
    }
}
