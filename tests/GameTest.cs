using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, on a fresh scene with its own PlayerPrefs file, and drives
/// it with the player's typed lines.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected GameTest()
    {
        // A device whose system language is neither Chinese nor English: the game starts in
        // Simplified Chinese.
        Environment.SetEnvironmentVariable("LANG", "C.UTF-8");
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable(PlayerPrefs.FileVariable, prefs);
        Device.Start();
    }

    public void Dispose() => File.Delete(prefs);

    protected static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines)
        {
            Device.Run(line, output);
        }
        return output.ToString();
    }

    protected static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

    protected static string TextOf(string name) => Find<Text>(name).text;

    protected static CubeCell[] Cells() => Object.FindObjectsOfType<CubeCell>();

    protected static CubeCell Cell(int x, int y, int z) => Array.Find(Cells(), cell => cell.Coordinate.Equals(new Vector3Int(x, y, z)));

    /// <summary>Where that side's sticker of the piece at x, y, z is on the screen.</summary>
    protected static string At(int x, int y, int z, Direction side)
    {
        var point = Camera.main.WorldToScreenPoint(Cell(x, y, z).faces[side].transform.position);
        return $"{Mathf.RoundToInt(point.x)} {Mathf.RoundToInt(point.y)}";
    }

    protected static void Swipe(string from, string to) => Run("touch " + from, "move " + to, "wait 0.5", "up");

    /// <summary>Plays a typed scramble code from the settings, then closes them.</summary>
    protected static void Scramble(string code) => Run("click settingButton", "click scrambleButton", "type scrambleCodeInput " + code, "click useInputButton", "wait 0.5", "click cancelButton");

    /// <summary>The pieces' coordinates in the order the cube builds them.</summary>
    protected static Vector3Int[] Coordinates() => Array.ConvertAll(Cells(), cell => cell.Coordinate);

    protected static Timer Timer => Object.FindObjectOfType<Timer>();

    protected static CubeGrid Grid => Object.FindObjectOfType<CubeGrid>();

    protected static Color MaterialColor(RoundCubePieceMesh mesh) => mesh.GetComponent<MeshRenderer>().material.color;
}
