using System;
using UnityEngine;

/// <summary>
/// Which ends of each side of a piece are rounded. minx is the left side, maxx the right, and so
/// on; a side's component on each of its two in-plane axes is -1 (the end toward that axis's
/// minimum), 1 (toward its maximum) or 0 (flat). Outside round mode any non-zero component rounds
/// both ends.
/// </summary>
[Serializable]
public struct RoundXYZ
{
    public Vector3 minx;
    public Vector3 maxx;
    public Vector3 miny;
    public Vector3 maxy;
    public Vector3 minz;
    public Vector3 maxz;

    public static RoundXYZ zero
    {
        get => new RoundXYZ();
    }

    public static RoundXYZ round
    {
        get => new RoundXYZ { minx = Vector3.one, maxx = Vector3.one, miny = Vector3.one, maxy = Vector3.one, minz = Vector3.one, maxz = Vector3.one };
    }
}
