// Stand-in for Unity's player on a phone: loads the game, runs frames of 1/60 s and reads standard
// input a line at a time as the device's touch screen and keyboard. There is no renderer, so `show`
// prints what the screen holds: the active texts and controls, then the stickers that face the main
// camera with the colours drawn there.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Device
{
    public const float FrameTime = 1f / 60;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line, Console.Out);
        }
    }

    /// <summary>Loads the game on a fresh engine and runs its first frame.</summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.Load(typeof(MainScene).Assembly);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// touch X Y [X2 Y2], move X Y [X2 Y2], up, key K, click NAME, toggle NAME on|off,
    /// slide NAME VALUE, pick NAME INDEX, type NAME TEXT, wait SECONDS, show.
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "touch":
                case "move":
                    for (int i = 1; i + 1 < words.Length; i += 2)
                    {
                        var position = new Vector2(Number(words[i]), Number(words[i + 1]));
                        if (words[0] == "touch")
                        {
                            Engine.Press(i / 2, position);
                        }
                        else
                        {
                            Engine.Move(i / 2, position);
                        }
                    }
                    break;
                case "up":
                    Engine.Lift(0);
                    Engine.Lift(1);
                    break;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    Find<Button>(words[1], output)?.onClick.Invoke();
                    break;
                case "toggle":
                    var toggle = Find<Toggle>(words[1], output);
                    if (toggle)
                    {
                        toggle.isOn = words[2] == "on";
                    }
                    break;
                case "slide":
                    var slider = Find<Slider>(words[1], output);
                    if (slider)
                    {
                        slider.value = Number(words[2]);
                    }
                    break;
                case "pick":
                    var dropdown = Find<Dropdown>(words[1], output);
                    if (dropdown)
                    {
                        dropdown.value = int.Parse(words[2]);
                    }
                    break;
                case "type":
                    var field = Find<InputField>(words[1], output);
                    if (field)
                    {
                        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                        field.text = parts.Length > 2 ? parts[2] : string.Empty;
                    }
                    break;
                case "wait":
                    for (float waited = 0; waited < Number(words[1]); waited += FrameTime)
                    {
                        Engine.Frame(FrameTime);
                    }
                    return;
                case "show":
                    Show(output);
                    return;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    return;
            }
        }
        catch (Exception e)
        {
            // A handler's exception is logged and the game goes on, as Unity's event system does.
            Debug.LogException(e);
        }
        Engine.Frame(FrameTime);
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The active, enabled control of that name; a tap on anything else does nothing.</summary>
    private static T Find<T>(string name, TextWriter output) where T : Behaviour
    {
        var go = GameObject.Find(name);
        var control = go ? go.GetComponent<T>() : null;
        if (!control || !control.enabled)
        {
            output.WriteLine(control ? name + " is disabled" : $"no active {typeof(T).Name} named {name}");
            return null;
        }
        return control;
    }

    /// <summary>Whether the sticker's side of its piece faces the main camera.</summary>
    public static bool FacesCamera(CubeFace face)
    {
        var position = face.transform.position;
        return Vector3.Dot(position - face.cubeCell.transform.position, Camera.main.transform.position - position) > 0;
    }

    private static void Show(TextWriter output)
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            output.WriteLine($"{text.name}: {text.text}");
        }
        foreach (var toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
        {
            output.WriteLine($"{toggle.name}: {(toggle.isOn ? "on" : "off")}");
        }
        foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>())
        {
            output.WriteLine($"{slider.name}: {slider.value.ToString(CultureInfo.InvariantCulture)}");
        }
        foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>())
        {
            output.WriteLine($"{field.name}: {field.text}");
        }
        foreach (var face in UnityEngine.Object.FindObjectsOfType<CubeFace>())
        {
            if (FacesCamera(face))
            {
                var screen = Camera.main.WorldToScreenPoint(face.transform.position);
                output.WriteLine($"sticker {Mathf.RoundToInt(screen.x)} {Mathf.RoundToInt(screen.y)} {face.cubeCell.Coordinate} {face.faceDirection} {ColorAt(face)}");
            }
        }
    }

    /// <summary>
    /// What the screen draws at the sticker's centre: the colour of the nearest vertex among its
    /// piece's meshes, times that mesh's material colour, as #RRGGBB.
    /// </summary>
    private static string ColorAt(CubeFace face)
    {
        var centre = face.transform.position;
        var nearest = float.MaxValue;
        var color = Color.black;
        foreach (Transform child in face.cubeCell.transform)
        {
            if (!child.GetComponent<RoundCubePieceMesh>())
            {
                continue;
            }
            var mesh = child.GetComponent<MeshFilter>().mesh;
            var tint = child.GetComponent<MeshRenderer>().material.color;
            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                var distance = (child.position + child.rotation * mesh.vertices[i] - centre).magnitude;
                if (distance < nearest)
                {
                    nearest = distance;
                    color = new Color(mesh.colors[i].r * tint.r, mesh.colors[i].g * tint.g, mesh.colors[i].b * tint.b);
                }
            }
        }
        return $"#{Channel(color.r)}{Channel(color.g)}{Channel(color.b)}";
    }

    private static string Channel(float value) => Mathf.RoundToInt(value * 255).ToString("X2");
}
