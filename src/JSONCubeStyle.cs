using System;
using UnityEngine;

/// <summary>
/// A named piece shape. As a struct it is copied on assignment and compared by value, so editing
/// one copy never changes the list entry it came from, and removing a copy removes its equal.
/// </summary>
[Serializable]
public struct JSONCubeStyle
{
    public string name;
    public bool canDelete;
    /// <summary>
    /// Squares along each side of a piece's face, 3 to 30.
    /// </summary>
    public int resolution;
    /// <summary>
    /// The width in squares of the edge band around each face's sticker.
    /// </summary>
    public int roundness;
    public int xValue;
    public int yValue;
    public int zValue;
    public bool faceMode;
    public bool roundMode;
    public bool edgeSameColor;
    public bool faceSameColor;
    public bool xOver;
    public bool yOver;
    public bool zOver;

    public static JSONCubeStyle DefaultStandard()
    {
        return new JSONCubeStyle { name = "标准", resolution = 10, roundness = 1 };
    }

    public static JSONCubeStyle DefaultRound()
    {
        return new JSONCubeStyle { name = "圆角", resolution = 10, roundness = 1, xValue = 2, yValue = 2, zValue = 2, xOver = true, yOver = true, zOver = true };
    }

    public static JSONCubeStyle FromJson(string json)
    {
        // Nothing stored yet gives the first built-in style.
        if (string.IsNullOrEmpty(json))
        {
            return JSONCubeStyle.DefaultStandard();
        }
        return JsonUtility.FromJson<JSONCubeStyle>(json);
    }
}
