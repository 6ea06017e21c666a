using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mesh of a piece, a unit cube centred on its cell. Each side is a grid of resolution ×
/// resolution squares: the Edge part is the band of roundness squares along the side's border,
/// the Face part the sticker inside it. Vertex colours come from the colour scheme, and the
/// rounded ends of a side curve back toward the piece's centre.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class RoundCubePieceMesh : MonoBehaviour
{
    private JSONCubeStyle cubeStyle;
    private JSONColorsConfig colorConfig;
    private RoundXYZ roundXYZ;

    private List<Vector3> vertices;
    private List<int> triangles;
    private List<Color> colors;

    public void Init(JSONCubeStyle style, JSONColorsConfig config, RoundXYZ round)
    {
        cubeStyle = style;
        colorConfig = config;
        roundXYZ = round;
    }

    /// <summary>
    /// The lists come from ListPool and go back to it in Apply.
    /// </summary>
    public void Clear()
    {
        if (vertices == null)
        {
            vertices = ListPool<Vector3>.Get();
            triangles = ListPool<int>.Get();
            colors = ListPool<Color>.Get();
        }
        vertices.Clear();
        triangles.Clear();
        colors.Clear();
    }

    /// <summary>
    /// Adds two triangles a square for that part of that side, facing out. A part that is not
    /// rounded lies flat on the side's plane.
    /// </summary>
    public void CreateVertices(Direction direction, CubeType type, bool rounded)
    {
        // The in-plane axes u and v are chosen so that u × v points along the side's axis.
        int normal = Mathf.Abs((int)direction) - 1;
        int u = (normal + 1) % 3;
        int v = (normal + 2) % 3;
        int resolution = cubeStyle.resolution;
        int band = cubeStyle.roundness;
        Color color = type == CubeType.Face || cubeStyle.edgeSameColor ? colorConfig.GetColor(direction) : colorConfig.edgeColor;
        bool outward = (int)direction > 0;

        for (int i = 0; i < resolution; i++)
        {
            for (int j = 0; j < resolution; j++)
            {
                bool inFace = i >= band && i < resolution - band && j >= band && j < resolution - band;
                if (inFace != (type == CubeType.Face))
                {
                    continue;
                }
                int start = vertices.Count;
                vertices.Add(GetVertex(direction, normal, u, v, i, j, rounded));
                vertices.Add(GetVertex(direction, normal, u, v, i + 1, j, rounded));
                vertices.Add(GetVertex(direction, normal, u, v, i + 1, j + 1, rounded));
                vertices.Add(GetVertex(direction, normal, u, v, i, j + 1, rounded));
                colors.Add(color);
                colors.Add(color);
                colors.Add(color);
                colors.Add(color);
                // Unity's front faces wind so that the cross product of their edges points out.
                triangles.AddRange(outward
                    ? new[] { start, start + 1, start + 2, start, start + 2, start + 3 }
                    : new[] { start, start + 2, start + 1, start, start + 3, start + 2 });
            }
        }
    }

    public void Apply()
    {
        var mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        mesh.SetColors(colors);

        ListPool<Vector3>.Add(vertices);
        ListPool<int>.Add(triangles);
        ListPool<Color>.Add(colors);
        vertices = null;
        triangles = null;
        colors = null;
    }

    private Vector3 GetVertex(Direction direction, int normal, int u, int v, int i, int j, bool rounded)
    {
        float depth = 0;
        var vertex = new Vector3();
        vertex[u] = Bend(direction, u, i, rounded, ref depth);
        vertex[v] = Bend(direction, v, j, rounded, ref depth);
        vertex[normal] = Mathf.Sign((int)direction) * (0.5f - depth);
        return vertex;
    }

    /// <summary>
    /// The grid line's place along one in-plane axis. Within the rounding of a rounded end it moves
    /// onto a circle and adds to depth how far the side is drawn back toward the centre. Each side
    /// draws half of the quarter circle, so two rounded neighbours meet in the middle of it.
    /// </summary>
    private float Bend(Direction direction, int axis, int index, bool rounded, ref float depth)
    {
        int resolution = cubeStyle.resolution;
        float position = (float)index / resolution - 0.5f;
        float ends = GetRoundEnds(direction)[axis];
        float radius = rounded && ends != 0 ? (float)GetRoundSquares(direction) / resolution : 0;
        for (int end = -1; end <= 1; end += 2)
        {
            float inside = position * end - (0.5f - radius);
            if (radius > 0 && inside > 0 && (!cubeStyle.roundMode || Mathf.Sign(ends) == end))
            {
                float angle = inside / radius * Mathf.PI * 0.25f;
                position = end * (0.5f - radius + radius * Mathf.Sin(angle));
                depth += radius * (1 - Mathf.Cos(angle));
            }
        }
        return position;
    }

    private Vector3 GetRoundEnds(Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return roundXYZ.minx;
            case Direction.Right:
                return roundXYZ.maxx;
            case Direction.Down:
                return roundXYZ.miny;
            case Direction.Up:
                return roundXYZ.maxy;
            case Direction.Fornt:
                return roundXYZ.minz;
            default:
                return roundXYZ.maxz;
        }
    }

    /// <summary>
    /// The rounding in squares of the left and right, up and down or front and back sides, while
    /// that axis is on; in face mode it stays inside the edge band.
    /// </summary>
    private int GetRoundSquares(Direction direction)
    {
        int squares;
        switch (Mathf.Abs((int)direction))
        {
            case 1:
                squares = cubeStyle.xOver ? cubeStyle.xValue : 0;
                break;
            case 2:
                squares = cubeStyle.yOver ? cubeStyle.yValue : 0;
                break;
            default:
                squares = cubeStyle.zOver ? cubeStyle.zValue : 0;
                break;
        }
        return cubeStyle.faceMode ? Mathf.Min(squares, cubeStyle.roundness) : squares;
    }
}
