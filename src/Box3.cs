using UnityEngine;

/// <summary>
/// Oriented box: a centre, three axes and the half-size along each.
/// </summary>
public struct Box3
{
    public Vector3 Center;
    public Vector3 Axis0;
    public Vector3 Axis1;
    public Vector3 Axis2;
    /// <summary>Half-sizes along Axis0, Axis1 and Axis2.</summary>
    public Vector3 Extents;

    public Box3(Vector3 center, Vector3 axis0, Vector3 axis1, Vector3 axis2, Vector3 extents)
    {
        Center = center;
        Axis0 = axis0;
        Axis1 = axis1;
        Axis2 = axis2;
        Extents = extents;
    }
}
