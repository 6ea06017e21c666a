using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cube styles offered in the style settings.
/// </summary>
[Serializable]
public struct JSONCubeStyles
{
    public List<JSONCubeStyle> list;

    public static JSONCubeStyles FromJson(string json)
    {
        // Nothing stored yet gives the built-in styles, which cannot be deleted.
        if (string.IsNullOrEmpty(json))
        {
            return new JSONCubeStyles
            {
                list = new List<JSONCubeStyle> { JSONCubeStyle.DefaultStandard(), JSONCubeStyle.DefaultRound() }
            };
        }
        return JsonUtility.FromJson<JSONCubeStyles>(json);
    }
}
