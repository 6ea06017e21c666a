using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The solve records, oldest first.
/// </summary>
[Serializable]
public struct JSONRanks
{
    public List<JSONRank> list;

    public static JSONRanks FromJson(string json)
    {
        // Nothing stored yet gives an empty list, so records can be added and cleared at once.
        if (string.IsNullOrEmpty(json))
        {
            return new JSONRanks
            {
                list = new List<JSONRank>()
            };
        }
        return JsonUtility.FromJson<JSONRanks>(json);
    }
}
