/*
 * A serializable colour scheme holding a name, a deletable flag, six face colours and an edge
 * colour. Helpers read a face by direction, list the faces, build an all-edge scheme, and parse
 * saved JSON, falling back to the built-in default when the text is null or empty.
 */
using System;
using UnityEngine;

[Serializable]
public struct JSONColorsConfig
{
    public string name;
    public bool canDelete;
    public Color frontColor;
    public Color backColor;
    public Color leftColor;
    public Color rightColor;
    public Color downColor;
    public Color upColor;
    public Color edgeColor;

    public Color GetColor(Direction dirction)
    {
        // Any direction not listed below gives Color.clear, and the edge colour cannot be reached
        // here.
        switch (dirction)
        {
            case Direction.Fornt:
                return frontColor;
            case Direction.Back:
                return backColor;
            case Direction.Left:
                return leftColor;
            case Direction.Right:
                return rightColor;
            case Direction.Down:
                return downColor;
            case Direction.Up:
                return upColor;
            default:
                return Color.clear;
        }
    }

    /// <summary>
    /// Parameters run up, down, left, right, front, back, edge, unlike the field order, so
    /// positional calls must follow this order.
    /// </summary>
    public JSONColorsConfig(string n, Color uColor, Color dColor, Color lColor, Color rColor, Color fColor, Color bColor, Color eColor, bool canDelete = true)
    {
        this.name = n;
        this.upColor = uColor;
        this.downColor = dColor;
        this.leftColor = lColor;
        this.rightColor = rColor;
        this.frontColor = fColor;
        this.backColor = bColor;
        this.edgeColor = eColor;
        this.canDelete = canDelete;
    }

    public Color[] ToArray()
    {
        // The order is front, back, left, right, down, up; edgeColor is left out.
        return new Color[] { frontColor, backColor, leftColor, rightColor, downColor, upColor };
    }

    public JSONColorsConfig ToEdgeConfig()
    {
        // Every face takes the edge colour, and canDelete takes its default of true.
        return new JSONColorsConfig("edge", edgeColor, edgeColor, edgeColor, edgeColor, edgeColor, edgeColor, edgeColor);
    }

    public static JSONColorsConfig DefaultStandard()
    {
        // canDelete false marks this scheme as built-in: it cannot be deleted, and a save under
        // its name leaves its list entry unchanged.
        return new JSONColorsConfig("标准", Color.yellow, Color.white, Color.green, Color.blue, Color.red, new Color(1, 0.6901961f, 0), Color.black, false);
    }

    public static JSONColorsConfig DefaultVCube()
    {
        return new JSONColorsConfig("V-Cube", Color.yellow, Color.black, Color.green, Color.blue, Color.red, new Color(1, 0.6901961f, 0), Color.black);
    }

    public static JSONColorsConfig FromJson(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return JSONColorsConfig.DefaultStandard();
        }
        return JsonUtility.FromJson<JSONColorsConfig>(json);
    }
}
