/*
 * Builds single piece meshes off the main cube from a style, the default colour scheme and a
 * rounding setting, then checks their vertex positions, triangle counts, winding and vertex
 * colours. Build is the shared path: it runs Init, Clear, CreateVertices and Apply on a new piece
 * and returns the mesh its MeshFilter then holds. The last test instead reads the meshes of a cell
 * the game built at start and of a new cell made from the grid's prefab.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// How a piece's meshes follow the cube style and the colour scheme.
/// </summary>
public class GeometryTests : GameTest
{
    /// <summary>
    /// Each call adds a new GameObject to the scene, so meshes from separate calls never share a
    /// piece; rounded goes straight to CreateVertices and is true unless a test passes false.
    /// </summary>
    private static Mesh Build(JSONCubeStyle style, RoundXYZ round, Direction side, CubeType type, bool rounded = true)
    {
        var piece = new GameObject("piece").AddComponent<RoundCubePieceMesh>();
        piece.Init(style, JSONColorsConfig.DefaultStandard(), round);
        piece.Clear();
        piece.CreateVertices(side, type, rounded);
        piece.Apply();
        return piece.GetComponent<MeshFilter>().mesh;
    }

    [Fact]
    public void ASidesFaceAndEdgeShareItsSquaresByTheBandWidthFacingOut()
    {
        // Resolution 10 with roundness 2 leaves the face the inner 10 − 2 × 2 = 6 squares each
        // way, and the edge the ring of squares around them.
        var style = new JSONCubeStyle { resolution = 10, roundness = 2 };
        var face = Build(style, RoundXYZ.zero, Direction.Up, CubeType.Face);
        // Four vertices per square: 6 × 6 × 4 = 144, all on the y = 0.5 plane within 0.3 of the
        // centre, 6 of the side's 10 squares; the extra 0.00001 allows for float rounding.
        Assert.Equal(6 * 6 * 4, face.vertices.Length);
        Assert.All(face.vertices, vertex => Assert.True(vertex.y == 0.5f && Mathf.Abs(vertex.x) <= 0.30001f && Mathf.Abs(vertex.z) <= 0.30001f));
        // The edge gets the other 100 − 36 = 64 squares, at two triangles of three indices each:
        // 384.
        Assert.Equal((10 * 10 - 6 * 6) * 6, Build(style, RoundXYZ.zero, Direction.Up, CubeType.Edge).triangles.Length);

        // Winding: the first triangle's normal must point out of the cube, so only the sign of the
        // side's int value on y matters here.
        foreach (var side in new[] { Direction.Up, Direction.Down })
        {
            var mesh = Build(style, RoundXYZ.zero, side, CubeType.Face);
            var v = mesh.vertices;
            var t = mesh.triangles;
            Assert.True(Vector3.Cross(v[t[1]] - v[t[0]], v[t[2]] - v[t[0]]).y * (int)side > 0);
        }
    }

    [Fact]
    public void FacesTakeTheirSidesColourAndEdgesTheEdgeColourUnlessEdgeSameColor()
    {
        var style = new JSONCubeStyle { resolution = 4, roundness = 1 };
        // In the default scheme the front side is red and the edge colour black; edgeSameColor
        // makes the edge take its side's colour.
        Assert.All(Build(style, RoundXYZ.zero, Direction.Fornt, CubeType.Face).colors, color => Assert.Equal(Color.red, color));
        Assert.All(Build(style, RoundXYZ.zero, Direction.Fornt, CubeType.Edge).colors, color => Assert.Equal(Color.black, color));
        style.edgeSameColor = true;
        Assert.All(Build(style, RoundXYZ.zero, Direction.Fornt, CubeType.Edge).colors, color => Assert.Equal(Color.red, color));
    }

    [Fact]
    public void RoundedEndsDrawTheBorderTowardTheCentreAndRoundModeOnlyTheSignedEnd()
    {
        // xOver with xValue 2 gives an end two squares of the ten to round.
        var style = new JSONCubeStyle { resolution = 10, roundness = 1, xOver = true, xValue = 2 };
        // With no end set to round, or with rounded false, every vertex stays on the flat x = 0.5
        // side.
        Assert.All(Build(style, RoundXYZ.zero, Direction.Right, CubeType.Edge).vertices, vertex => Assert.Equal(0.5f, vertex.x));
        Assert.All(Build(style, RoundXYZ.round, Direction.Right, CubeType.Edge, false).vertices, vertex => Assert.Equal(0.5f, vertex.x));

        // Two squares of ten: the border ends half way round a quarter circle of radius 0.2.
        float pulled = 0.5f - 0.2f * (1 - Mathf.Cos(Mathf.PI / 4));
        // Worked number: pulled = 0.5 − 0.2 × (1 − 0.7071) ≈ 0.4414, found at the −y end and at
        // the +z end.
        var round = Build(style, RoundXYZ.round, Direction.Right, CubeType.Edge).vertices;
        Assert.Contains(round, vertex => Mathf.Abs(vertex.x - pulled) < 1e-4f && Mathf.Abs(vertex.y + pulled) < 1e-4f && vertex.z == 0);
        Assert.Contains(round, vertex => Mathf.Abs(vertex.x - pulled) < 1e-4f && Mathf.Abs(vertex.z - pulled) < 1e-4f && vertex.y == 0);

        // In round mode only the end picked by the vector's sign is rounded: here +y, so the −y,
        // −z corner and the +z border stay square while every y stays under 0.45.
        style.roundMode = true;
        var signed = Build(style, new RoundXYZ { maxx = new Vector3(0, 1, 0) }, Direction.Right, CubeType.Edge).vertices;
        Assert.Contains(new Vector3(0.5f, -0.5f, -0.5f), signed);
        Assert.Contains(new Vector3(0.5f, 0, 0.5f), signed);
        Assert.True(signed.Max(vertex => vertex.y) < 0.45f);
    }

    [Fact]
    public void AnInnerSideTakesTheEdgeColourUnlessFaceSameColor()
    {
        // The front centre piece: only its front side is outside.
        Assert.Equal(new[] { Color.red, Color.black }, Cell(0, 0, -1).roundCube.whole.GetComponent<MeshFilter>().mesh.colors.Distinct());

        // A new cell from the grid's prefab, given faceSameColor, shows seven distinct colours:
        // the scheme's six side colours plus its edge colour.
        var cell = Object.Instantiate(Grid.wholeCellPrefab).GetComponent<CubeCell>();
        cell.Init(1, 1, 0, 3, new JSONCubeStyle { resolution = 4, roundness = 1, faceSameColor = true }, JSONColorsConfig.DefaultStandard());
        Assert.Equal(7, cell.roundCube.whole.GetComponent<MeshFilter>().mesh.colors.Distinct().Count());
    }
}
