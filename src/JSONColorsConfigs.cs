using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colour schemes offered in the colour settings.
/// </summary>
[Serializable]
public struct JSONColorsConfigs
{
    public List<JSONColorsConfig> list;

    public static JSONColorsConfigs FromJson(string json)
    {
        // Nothing stored yet gives the two built-in schemes.
        if (string.IsNullOrEmpty(json))
        {
            return new JSONColorsConfigs
            {
                list = new List<JSONColorsConfig> { JSONColorsConfig.DefaultStandard(), JSONColorsConfig.DefaultVCube() }
            };
        }
        return JsonUtility.FromJson<JSONColorsConfigs>(json);
    }
}
