using System;
using UnityEngine;

/// <summary>
/// Builds debug meshes for the target-listing range.
/// </summary>
public static class TriMaker
{
    private const int SEGMENTS = 16;

    /// <summary>
    /// Gives <paramref name="go"/> a flat sector mesh of <paramref name="angle"/> degrees and radius 0.5,
    /// centred on local forward turned by <paramref name="offsetAngle"/> degrees; the object's scale
    /// sets its world size.
    /// </summary>
    public static void MakeListTargetTri(GameObject go, float angle, int offsetAngle)
    {
        Vector3[] vertices = new Vector3[SEGMENTS + 2];
        int[] triangles = new int[SEGMENTS * 3];
        float start = (offsetAngle - angle * 0.5f) * Mathf.Deg2Rad;
        float step = angle * Mathf.Deg2Rad / SEGMENTS;
        vertices[0] = Vector3.zero;
        for (int i = 0; i <= SEGMENTS; i++)
        {
            float a = start + step * i;
            vertices[i + 1] = new Vector3(MathF.Sin(a) * 0.5f, 0f, MathF.Cos(a) * 0.5f);
        }
        for (int i = 0; i < SEGMENTS; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = i + 2;
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        go.ScriptGet<MeshFilter>().mesh = mesh;
    }
}
