/*
 * Serializable record of one result: a float time and a code string.
 */
using UnityEngine;

[System.Serializable]
public class JSONRank
{
    public float time;
    public string code;

    public JSONRank(float t, string c)
    {
        time = t;
        code = c;
    }
}
