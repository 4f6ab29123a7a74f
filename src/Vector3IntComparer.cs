/*
 * Equality comparers for vectors: one with a custom tolerance for integer vectors, one that is
 * exact for integer vectors, and one with a 0.1 tolerance for float vectors.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vector3IntComparer : IEqualityComparer<Vector3Int>
{
    private readonly float tolerance;

    public Vector3IntComparer(float tolerance)
    {
        this.tolerance = tolerance;
    }

    public bool Equals(Vector3Int v1, Vector3Int v2)
    {
        if (ReferenceEquals(v1, v2))
            return true;

        if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
            return false;

        // Each axis may differ by up to tolerance. With tolerance 1, (0,0,0) equals (1,-1,1) but
        // not (2,0,0), yet both of those equal (1,0,0).
        return Mathf.Abs(v1.x - v2.x) <= tolerance &&
              Mathf.Abs(v1.y - v2.y) <= tolerance &&
              Mathf.Abs(v1.z - v2.z) <= tolerance;
    }

    /// <summary>
    /// Constant hash, so positions equal only by tolerance land in the same bucket in
    /// hash-based collections.
    /// </summary>
    public int GetHashCode(Vector3Int v)
    {
        return 17;
    }
}

public class Vector3IntCoordComparer : IEqualityComparer<Vector3Int>
{
    public bool Equals(Vector3Int a, Vector3Int b)
    {
        // Integer coordinates that differ do so by at least 1, so the 0.1 limit amounts to exact
        // equality.
        if (Mathf.Abs(a.x - b.x) > 0.1)
            return false;

        if (Mathf.Abs(a.y - b.y) > 0.1)
            return false;

        if (Mathf.Abs(a.z - b.z) > 0.1)
            return false;


        return true;
    }

    public int GetHashCode(Vector3Int obj)
    {
        // The shifts mix the axes, so permuted vectors such as (1,2,3) and (3,2,1) usually hash
        // differently, while equal vectors always hash the same.
        return (obj.x, 3).GetHashCode() ^ (obj.y, 3).GetHashCode() << 2 ^ (obj.z, 3).GetHashCode() >> 2;
    }
}

public class Vector3CoordComparer : IEqualityComparer<Vector3>
{
    public bool Equals(Vector3 a, Vector3 b)
    {
        // Each axis may differ by at most 0.1: (1,0,0) equals (1.05,0,0) but not (1.2,0,0).
        if (Mathf.Abs(a.x - b.x) > 0.1)
            return false;

        if (Mathf.Abs(a.y - b.y) > 0.1)
            return false;

        if (Mathf.Abs(a.z - b.z) > 0.1)
            return false;


        return true;
    }

    public int GetHashCode(Vector3 obj)
    {
        // Equality is tolerance-based and not transitive, so all values share one hash.
        return 0;
    }
}
