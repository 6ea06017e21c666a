/*
 * Records which side of its CubeCell a face points to. Init fixes the starting direction, Reset
 * changes only the current one after a turn, and isReturnToSeat compares the two.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeFace : MonoBehaviour
{
    private Direction originFaceDirection;
    public Direction faceDirection;
    public CubeCell cubeCell;

    public bool isReturnToSeat
    {
        get => originFaceDirection == faceDirection;
    }

    /// <summary>
    /// 判断多个的方向是否相等
    /// </summary>
    public static bool isSameFaceDirection(List<CubeFace> cubeFaces)
    {
        // Compares originFaceDirection, not the current direction, of each neighbouring pair; an
        // empty or one-item list counts as same.
        var isSame = true;
        for (var i = 0; i < cubeFaces.Count; i++)
        {
            // Stops at the last item so that i + 1 never reads past the end.
            if (i == cubeFaces.Count - 1)
                break;
            var face0 = cubeFaces[i];
            var face1 = cubeFaces[i + 1];
            if (face0.originFaceDirection != face1.originFaceDirection)
            {
                isSame = false;
                break;
            }
        }

        return isSame;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(CubeCell cell, Direction direction)
    {
        cubeCell = cell;
        faceDirection = direction;
        originFaceDirection = direction;
    }

    /// <summary>
    /// 转身后面的改变
    /// </summary>
    public void Reset(CubeCell cell, Direction direction)
    {
        // originFaceDirection is left as Init set it, so isReturnToSeat still sees the start
        // direction.
        cubeCell = cell;
        faceDirection = direction;
    }
}
