/*
 * Builds a rounded cube's mesh by delegating all work to one piece mesh. Generate stores the
 * color, style and rounding settings, hands them to the piece, clears the piece, adds face and
 * edge vertices for the six directions, and then applies the result. The stored settings are not
 * serialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundCube : MonoBehaviour
{
    public RoundCubePieceMesh whole;
    [System.NonSerialized]
    public JSONColorsConfig colorConfig;
    [System.NonSerialized]
    public JSONCubeStyle cubeStyle;
    [System.NonSerialized]
    public RoundXYZ roundXYZ;

    public void Generate(JSONColorsConfig colorConfig, JSONCubeStyle cubeStyle, RoundXYZ roundXYZ)
    {
        this.colorConfig = colorConfig;
        this.cubeStyle = cubeStyle;
        this.roundXYZ = roundXYZ;
        // The piece gets its settings first, is emptied and filled next, and Apply runs last,
        // after every vertex call.
        Init();
        Clear();
        CreateVertices();
        Apply();
    }

    private void Init()
    {
        whole.Init(cubeStyle, colorConfig, roundXYZ);
    }

    private void Clear()
    {
        whole.Clear();
    }

    private void Apply()
    {
        whole.Apply();
    }

    public void CreateVertices()
    {
        whole.CreateVertices(Direction.Fornt, CubeType.Face, true);
        whole.CreateVertices(Direction.Back, CubeType.Face, true);
        whole.CreateVertices(Direction.Left, CubeType.Face, true);
        whole.CreateVertices(Direction.Right, CubeType.Face, true);
        whole.CreateVertices(Direction.Up, CubeType.Face, true);
        whole.CreateVertices(Direction.Down, CubeType.Face, true);

        // Edge vertices for each direction are added after all six face passes, in the same
        // direction order.
        whole.CreateVertices(Direction.Fornt, CubeType.Edge, true);
        whole.CreateVertices(Direction.Back, CubeType.Edge, true);
        whole.CreateVertices(Direction.Left, CubeType.Edge, true);
        whole.CreateVertices(Direction.Right, CubeType.Edge, true);
        whole.CreateVertices(Direction.Up, CubeType.Edge, true);
        whole.CreateVertices(Direction.Down, CubeType.Edge, true);
    }
}
