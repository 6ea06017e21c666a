using UnityEngine;

/// <summary>
/// A piece built from twelve meshes, each side's sticker and edge band on its own object, so that
/// each side can be lit alone.
/// </summary>
public class RoundCubePiece : MonoBehaviour
{
    public RoundCubePieceMesh frontFace;
    public RoundCubePieceMesh backFace;
    public RoundCubePieceMesh leftFace;
    public RoundCubePieceMesh rightFace;
    public RoundCubePieceMesh upFace;
    public RoundCubePieceMesh downFace;

    public RoundCubePieceMesh frontEdge;
    public RoundCubePieceMesh backEdge;
    public RoundCubePieceMesh leftEdge;
    public RoundCubePieceMesh rightEdge;
    public RoundCubePieceMesh upEdge;
    public RoundCubePieceMesh downEdge;

    [System.NonSerialized]
    public JSONColorsConfig colorConfig;
    [System.NonSerialized]
    public JSONCubeStyle cubeStyle;
    [System.NonSerialized]
    public RoundXYZ roundXYZ;

    /// <summary>
    /// Stores the settings, then builds each side's face mesh from its Face part and its edge mesh
    /// from its Edge part. The materials' colours are left as they are.
    /// </summary>
    public void Generate(JSONColorsConfig colorConfig, JSONCubeStyle cubeStyle, RoundXYZ roundXYZ)
    {
        this.colorConfig = colorConfig;
        this.cubeStyle = cubeStyle;
        this.roundXYZ = roundXYZ;

        Generate(frontFace, Direction.Fornt, CubeType.Face);
        Generate(backFace, Direction.Back, CubeType.Face);
        Generate(leftFace, Direction.Left, CubeType.Face);
        Generate(rightFace, Direction.Right, CubeType.Face);
        Generate(upFace, Direction.Up, CubeType.Face);
        Generate(downFace, Direction.Down, CubeType.Face);

        Generate(frontEdge, Direction.Fornt, CubeType.Edge);
        Generate(backEdge, Direction.Back, CubeType.Edge);
        Generate(leftEdge, Direction.Left, CubeType.Edge);
        Generate(rightEdge, Direction.Right, CubeType.Edge);
        Generate(upEdge, Direction.Up, CubeType.Edge);
        Generate(downEdge, Direction.Down, CubeType.Edge);
    }

    private void Generate(RoundCubePieceMesh mesh, Direction direction, CubeType type)
    {
        mesh.Init(cubeStyle, colorConfig, roundXYZ);
        mesh.Clear();
        mesh.CreateVertices(direction, type, true);
        mesh.Apply();
    }
}
