/*
 * Builds and tracks one piece of a cube puzzle whose side is cubeSize. Init centres the piece,
 * turns its grid position into a signed layer coordinate, and picks colours and rounding for the
 * outer layers. It then generates the mesh through roundCubePiece, or through roundCube when that
 * is null, and InstallFace adds one CubeFace child for each outer side. The faces are stored in
 * faces under a direction code of ±1, ±2 or ±3 for the x, y or z axis. When a layer turns,
 * Rotation calls ChangeFace to re-key the faces from the old coordinate, and only then rotates
 * coordinate itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CubeCell : MonoBehaviour
{
    /// <summary>
    /// Init uses roundCubePiece when it is not null and roundCube otherwise; the colour methods do
    /// nothing without roundCubePiece.
    /// </summary>
    public RoundCubePiece roundCubePiece;
    public RoundCube roundCube;

    /// <summary>
    /// Signed layer index per axis, from GetMinArrangementIndex to GetMaxArrangementIndex of
    /// cubeSize; rotations update it in place, so it holds the piece's current place rather than
    /// its spawn slot.
    /// </summary>
    [SerializeField] private Vector3Int coordinate;
    public Vector3Int Coordinate => coordinate;

    public int cubeSize;
    public JSONCubeStyle cubeStyle;
    public JSONColorsConfig colorsConfig;
    public Transform facePrefab;

    /// <summary>
    /// Key is the side's direction code: ±1 for x, ±2 for y, ±3 for z, with the sign of that side;
    /// only sides on an outer layer get an entry.
    /// </summary>
    public Dictionary<Direction, CubeFace> faces = new Dictionary<Direction, CubeFace>();

    /// <summary>
    /// x, y and z count from 0 to size - 1 along each axis.
    /// </summary>
    public void Init(int x, int y, int z, int size, JSONCubeStyle style, JSONColorsConfig config)
    {
        // cubeSize must be set before GetCoordinates and the one-argument GetArrangementIndex run,
        // because both read it.
        cubeSize = size;
        cubeStyle = style;
        transform.localPosition = GetCoordinates(x, y, z);
        coordinate = new Vector3Int(GetArrangementIndex(x), GetArrangementIndex(y), GetArrangementIndex(z));

        // On a 3 cube these are -1 and 1; on a 4 cube they are -2 and 2.
        var minIndex = GetMinArrangementIndex(size);
        var maxIndex = GetMaxArrangementIndex(size);

        // When faces are not all one colour, the piece starts from config.ToEdgeConfig() and
        // copies only the colours of its outer sides; a corner at (-1, 1, -1) on a 3 cube takes
        // front, left and up.
        if (!style.faceSameColor)
        {
            var pieceConfig = config.ToEdgeConfig();
            if (coordinate.z == minIndex)
            {
                pieceConfig.frontColor = config.frontColor;
            }
            else if (coordinate.z == maxIndex)
            {
                pieceConfig.backColor = config.backColor;
            }

            if (coordinate.x == minIndex)
            {
                pieceConfig.leftColor = config.leftColor;
            }
            else if (coordinate.x == maxIndex)
            {
                pieceConfig.rightColor = config.rightColor;
            }

            if (coordinate.y == minIndex)
            {
                pieceConfig.downColor = config.downColor;
            }
            else if (coordinate.y == maxIndex)
            {
                pieceConfig.upColor = config.upColor;
            }

            pieceConfig.name = config.name;
            // From here on config is the per-piece copy: Generate receives it and colorsConfig
            // keeps it.
            config = pieceConfig;
        }

        var round = RoundXYZ.zero;
        // For each axis on an outer layer, that axis's component of the four round entries across
        // the other two axes becomes -1 on the min side or 1 on the max side; for example x at min
        // sets miny.x, maxy.x, minz.x and maxz.x. Inner layers keep the values from RoundXYZ.zero.
        if (cubeStyle.roundMode)
        {
            if (coordinate.x == minIndex)
            {
                round.miny.x = -1;
                round.maxy.x = -1;
                round.minz.x = -1;
                round.maxz.x = -1;
            }
            else if (coordinate.x == maxIndex)
            {
                round.miny.x = 1;
                round.maxy.x = 1;
                round.minz.x = 1;
                round.maxz.x = 1;
            }

            if (coordinate.y == minIndex)
            {
                round.minx.y = -1;
                round.maxx.y = -1;
                round.minz.y = -1;
                round.maxz.y = -1;
            }
            else if (coordinate.y == maxIndex)
            {
                round.minx.y = 1;
                round.maxx.y = 1;
                round.minz.y = 1;
                round.maxz.y = 1;
            }

            if (coordinate.z == minIndex)
            {
                round.minx.z = -1;
                round.maxx.z = -1;
                round.miny.z = -1;
                round.maxy.z = -1;
            }
            else if (coordinate.z == maxIndex)
            {
                round.minx.z = 1;
                round.maxx.z = 1;
                round.miny.z = 1;
                round.maxy.z = 1;
            }
        }
        else
        {
            // Outside round mode every piece gets the same RoundXYZ.round, whatever its layer.
            round = RoundXYZ.round;
        }

        if (roundCubePiece != null)
        {
            // Faces start gray, the un-highlighted colour of ChangeColorAnimation;
            // Renderer.material gives this renderer its own material instance, so the tint stays
            // on this piece.
            roundCubePiece.frontFace.GetComponent<MeshRenderer>().material.color = Color.gray;
            roundCubePiece.backFace.GetComponent<MeshRenderer>().material.color = Color.gray;
            roundCubePiece.leftFace.GetComponent<MeshRenderer>().material.color = Color.gray;
            roundCubePiece.rightFace.GetComponent<MeshRenderer>().material.color = Color.gray;
            roundCubePiece.downFace.GetComponent<MeshRenderer>().material.color = Color.gray;
            roundCubePiece.upFace.GetComponent<MeshRenderer>().material.color = Color.gray;

            roundCubePiece.Generate(config, style, round);
        }
        else
        {
            roundCube.whole.GetComponent<MeshRenderer>().material.color = Color.white;
            roundCube.Generate(config, style, round);
        }

        colorsConfig = config;

        // InstallFace reads coordinate, so it has to come after coordinate is assigned above.
        InstallFace();
    }

    /// <summary>
    /// Uses Dictionary.Add, so a second call on the same cell throws ArgumentException for a key
    /// that is already present.
    /// </summary>
    public void InstallFace()
    {
        if (isEdgeIndex(coordinate.x))
        {
            // The sign of the outer layer picks the side, and the face sits half a unit out from
            // the piece centre on that side.
            var directionIndex = coordinate.x > 0 ? 1 : -1;

            var faceObject = Instantiate(facePrefab);
            faceObject.SetParent(transform);
            faceObject.localPosition = new Vector3(0.5f, 0, 0) * directionIndex;
            // eulerAngles sets the world rotation, applied after parenting.
            faceObject.eulerAngles = new Vector3(0, 0, 90);

            var cubeFace = faceObject.GetComponent<CubeFace>();
            cubeFace.Init(this, (Direction) directionIndex);
            faces.Add(cubeFace.faceDirection, cubeFace);
        }

        if (isEdgeIndex(coordinate.y))
        {
            var directionIndex = coordinate.y > 0 ? 1 : -1;

            var faceObject = Instantiate(facePrefab);
            faceObject.SetParent(transform);
            // No rotation is set here, so the y faces keep the rotation of facePrefab.
            faceObject.localPosition = new Vector3(0f, 0.5f, 0) * directionIndex;

            var cubeFace = faceObject.GetComponent<CubeFace>();
            cubeFace.Init(this, (Direction) (directionIndex * 2));
            faces.Add(cubeFace.faceDirection, cubeFace);
        }

        if (isEdgeIndex(coordinate.z))
        {
            var directionIndex = coordinate.z > 0 ? 1 : -1;

            var faceObject = Instantiate(facePrefab);
            faceObject.SetParent(transform);
            faceObject.localPosition = new Vector3(0f, 0f, 0.5f) * directionIndex;
            faceObject.eulerAngles = new Vector3(90, 0, 0);

            var cubeFace = faceObject.GetComponent<CubeFace>();
            cubeFace.Init(this, (Direction) (directionIndex * 3));
            faces.Add(cubeFace.faceDirection, cubeFace);
        }
    }

    /// <summary>
    /// 转身之前执行面的改变
    /// </summary>
    public void ChangeFace(Vector3Int rotation, Vector3Int xyz)
    {
        // Axes are checked in the order x, y, z and the first match picks the turning layer, the
        // same order Rotation uses. If no axis matches, all four directions stay
        // default(Direction), which is not a code InstallFace or this method adds as a key, so no
        // face moves.
        Direction originDirection0 = default, originDirection1 = default, nextDirection0 = default,
            nextDirection1 = default;
        if (coordinate.x == xyz.x)
        {
            // Only the two sides across the turn axis can move. A 90° x turn of (0, 1, 1) gives
            // (0, -1, 1), so the old directions are +2 and +3 and the new ones are -2 and +3.
            var nextCoordinate = XRotationOnce(rotation, coordinate);
            // A 0 component maps to the negative side; for sizes above 1 a cell has no face on an
            // axis where its coordinate is 0, so that lookup just misses.
            originDirection0 = (Direction) ((coordinate.y > 0 ? 1 : -1) * 2);
            originDirection1 = (Direction) ((coordinate.z > 0 ? 1 : -1) * 3);

            nextDirection0 = (Direction) ((nextCoordinate.y > 0 ? 1 : -1) * 2);
            nextDirection1 = (Direction) ((nextCoordinate.z > 0 ? 1 : -1) * 3);
        }
        else if (coordinate.y == xyz.y)
        {
            var nextCoordinate = YRotationOnce(rotation, coordinate);
            originDirection0 = (Direction) (coordinate.x > 0 ? 1 : -1);
            originDirection1 = (Direction) ((coordinate.z > 0 ? 1 : -1) * 3);

            nextDirection0 = (Direction) (nextCoordinate.x > 0 ? 1 : -1);
            nextDirection1 = (Direction) ((nextCoordinate.z > 0 ? 1 : -1) * 3);
        }
        else if (coordinate.z == xyz.z)
        {
            var nextCoordinate = ZRotationOnce(rotation, coordinate);
            originDirection0 = (Direction) ((coordinate.y > 0 ? 1 : -1) * 2);
            originDirection1 = (Direction) (coordinate.x > 0 ? 1 : -1);

            nextDirection0 = (Direction) ((nextCoordinate.y > 0 ? 1 : -1) * 2);
            nextDirection1 = (Direction) (nextCoordinate.x > 0 ? 1 : -1);
        }

        // Both faces are removed before either is re-added, because one face's new key can equal
        // the other face's old key, and Add would then throw.
        CubeFace face0 = null;
        CubeFace face1 = null;
        if (faces.ContainsKey(originDirection0))
        {
            face0 = faces[originDirection0];
            faces.Remove(originDirection0);
        }

        if (faces.ContainsKey(originDirection1))
        {
            face1 = faces[originDirection1];
            faces.Remove(originDirection1);
        }

        if (face0 != null)
        {
            // The face across the first axis moves to the second axis and the other way round, as
            // a quarter turn carries y onto z. In the example above, the +2 face becomes +3 and
            // the +3 face becomes -2.
            face0.Reset(this, nextDirection1);
            faces.Add(nextDirection1, face0);
        }

        if (face1 != null)
        {
            face1.Reset(this, nextDirection0);
            faces.Add(nextDirection0, face1);
        }
    }

    /// <summary>
    /// rotation holds per-axis angles in degrees, and xyz names the turning layer; only the
    /// component on the matched axis is read.
    /// </summary>
    public void Rotation(Vector3Int rotation, Vector3Int xyz)
    {
        // ChangeFace must run before coordinate changes, because it derives both the old and the
        // new directions from the current value.
        ChangeFace(rotation, xyz);

        if (coordinate.x == xyz.x)
        {
            coordinate = XRotationOnce(rotation, coordinate);
        }
        else if (coordinate.y == xyz.y)
        {
            coordinate = YRotationOnce(rotation, coordinate);
        }
        else if (coordinate.z == xyz.z)
        {
            coordinate = ZRotationOnce(rotation, coordinate);
        }
    }

    /// <summary>
    /// The (int) casts truncate toward zero, so the tiny float left by cos 90° becomes 0; only
    /// multiples of 90° give a clean grid turn. For example, 90° maps (x, y, z) to (x, -z, y).
    /// </summary>
    private Vector3Int XRotationOnce(Vector3Int rotation, Vector3Int preCoordinate)
    {
        var angle = rotation.x * Mathf.Deg2Rad;
        var sinX = Mathf.Sin(angle);
        var cosX = Mathf.Cos(angle);
        return new Vector3Int(preCoordinate.x, preCoordinate.y * (int) cosX - preCoordinate.z * (int) sinX,
            preCoordinate.y * (int) sinX + preCoordinate.z * (int) cosX);
    }

    /// <summary>
    /// At 90° this maps (x, y, z) to (z, y, -x), with the same truncation as the x turn.
    /// </summary>
    private Vector3Int YRotationOnce(Vector3Int rotation, Vector3Int preCoordinate)
    {
        var angle = rotation.y * Mathf.Deg2Rad;
        var sinY = Mathf.Sin(angle);
        var cosY = Mathf.Cos(angle);
        return new Vector3Int(preCoordinate.z * (int) sinY + preCoordinate.x * (int) cosY, preCoordinate.y,
            preCoordinate.z * (int) cosY - preCoordinate.x * (int) sinY);
    }

    /// <summary>
    /// At 90° this maps (x, y, z) to (-y, x, z).
    /// </summary>
    private Vector3Int ZRotationOnce(Vector3Int rotation, Vector3Int preCoordinate)
    {
        var angle = rotation.z * Mathf.Deg2Rad;
        var sinZ = Mathf.Sin(angle);
        var cosZ = Mathf.Cos(angle);
        return new Vector3Int(preCoordinate.x * (int) cosZ - preCoordinate.y * (int) sinZ,
            preCoordinate.x * (int) sinZ + preCoordinate.y * (int) cosZ, preCoordinate.z);
    }

    private void Rotation(Vector3Int rotation)
    {
        var angleX = rotation.x * Mathf.Deg2Rad;
        var angleY = rotation.y * Mathf.Deg2Rad;
        var angleZ = rotation.z * Mathf.Deg2Rad;
        float sinX = Mathf.Sin(angleX);
        float cosX = Mathf.Cos(angleX);
        float sinY = Mathf.Sin(angleY);
        float cosY = Mathf.Cos(angleY);
        float sinZ = Mathf.Sin(angleZ);
        float cosZ = Mathf.Cos(angleZ);
        var src0 = new Vector3(
            cosY * cosZ,
            cosX * sinZ + sinX * sinY * cosZ,
            sinX * sinZ - cosX * sinY * cosZ
        );
        var src1 = new Vector3(
            -cosY * sinZ,
            cosX * cosZ - sinX * sinY * sinZ,
            sinX * cosZ + cosX * sinY * sinZ
        );
        var src2 = new Vector3(
            sinY,
            -sinX * cosY,
            cosX * cosY
        );
        var dst = src0 * coordinate.x + src1 * coordinate.y + src2 * coordinate.z;
        coordinate.x = (int) dst.x;
        coordinate.y = (int) dst.y;
        coordinate.z = (int) dst.z;
    }

    private Vector3 GetCoordinates(int x, int y, int z)
    {
        // Centres the cube on the origin with unit spacing: size 4 gives an offset of 1.5, so
        // indices 0..3 become -1.5..1.5.
        var value = (cubeSize - 1) * 0.5f;
        return new Vector3(x - value, y - value, z - value);
    }

    private int GetArrangementIndex(int value)
    {
        return GetArrangementIndex(value, cubeSize);
    }

    private bool isEdgeIndex(int index)
    {
        return isEdgeIndex(index, cubeSize);
    }

    /// <summary>
    /// 获取顺坐标
    /// </summary>
    public static int GetArrangementIndex(int value, int size)
    {
        // Odd size: size 5 maps 0..4 to -2..2, and the middle layer is 0.
        if (size % 2 == 1)
        {
            return value - (int) ((size - 1) * 0.5f);
        }
        else
        {
            // Even size: size 4 maps 0..3 to -2, -1, 1, 2, skipping 0 so the sign always tells the
            // side.
            value -= (int) (size * 0.5f);
            if (value < 0)
                return value;
            return value + 1;
        }
    }

    /// <summary>
    /// 获取位标
    /// </summary>
    public static int GetMaxArrangementIndex(int size)
    {
        // Size 3 gives 1 and size 4 gives 2, matching the largest value GetArrangementIndex
        // returns.
        if (size % 2 == 1)
        {
            return (int) ((size - 1) * 0.5f);
        }
        else
        {
            return (int) (size * 0.5f);
        }
    }

    /// <summary>
    /// 获取小标
    /// </summary>
    public static int GetMinArrangementIndex(int size)
    {
        return -GetMaxArrangementIndex(size);
    }

    /// <summary>
    /// 是否是边缘小块序号
    /// </summary>
    public static bool isEdgeIndex(int index, int size)
    {
        // An index is an edge when its magnitude equals the max layer; with size 1 the max is 0,
        // so index 0 counts as an edge on every axis.
        index = Mathf.Abs(index);
        if (size % 2 == 1)
        {
            return (int) ((size - 1) * 0.5f) == index;
        }
        else
        {
            return (int) (size * 0.5f) == index;
        }
    }

    public void ChangeColorAnimation(Direction direction, bool highLight, bool animation = true)
    {
        // Cells built on roundCube have no separate face meshes, so nothing is tinted.
        if (roundCubePiece == null)
            return;
        RoundCubePieceMesh face = null;
        RoundCubePieceMesh edge = null;
        switch (direction)
        {
            case Direction.Fornt:
                face = roundCubePiece.frontFace;
                edge = roundCubePiece.frontEdge;
                break;
            case Direction.Back:
                face = roundCubePiece.backFace;
                edge = roundCubePiece.backEdge;
                break;
            case Direction.Left:
                face = roundCubePiece.leftFace;
                edge = roundCubePiece.leftEdge;
                break;
            case Direction.Right:
                face = roundCubePiece.rightFace;
                edge = roundCubePiece.rightEdge;
                break;
            case Direction.Down:
                face = roundCubePiece.downFace;
                edge = roundCubePiece.downEdge;
                break;
            case Direction.Up:
                face = roundCubePiece.upFace;
                edge = roundCubePiece.upEdge;
                break;
        }

        // White is the highlighted colour and gray the dimmed one, the same gray Init applies at
        // the start.
        var color = Color.white;
        if (!highLight)
        {
            color = Color.gray;
        }

        if (animation)
        {
            // DOTween's DOColor fades the material colour over 0.17 s instead of setting it at
            // once.
            face.GetComponent<MeshRenderer>().material.DOColor(color, 0.17f);
        }
        else
        {
            face.GetComponent<MeshRenderer>().material.color = color;
        }

        // When edge colours follow the faces, the edge changes with its face; otherwise it keeps
        // its own colour.
        if (cubeStyle.edgeSameColor && animation)
        {
            edge.GetComponent<MeshRenderer>().material.DOColor(color, 0.17f);
        }
        else if (cubeStyle.edgeSameColor)
        {
            edge.GetComponent<MeshRenderer>().material.color = color;
        }
    }

    /// <summary>
    /// Same tint as ChangeColorAnimation, applied instantly with no tween.
    /// </summary>
    public void ChangeColor(Direction direction, bool highLight)
    {
        ChangeColorAnimation(direction, highLight, false);
    }

    /// <summary>
    /// Fades every face, and every edge when edgeSameColor is set, to white over 0.1 s, clearing
    /// any gray left by Init or ChangeColor.
    /// </summary>
    public void Done()
    {
        if (roundCubePiece == null)
            return;

        roundCubePiece.frontFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        roundCubePiece.backFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        roundCubePiece.leftFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        roundCubePiece.rightFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        roundCubePiece.downFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        roundCubePiece.upFace.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);


        if (cubeStyle.edgeSameColor)
        {
            roundCubePiece.frontEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
            roundCubePiece.backEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
            roundCubePiece.leftEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
            roundCubePiece.rightEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
            roundCubePiece.downEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
            roundCubePiece.upEdge.GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.1f);
        }
    }
}
