/*
 * Each test drives the game the way a player would, through swipes between piece faces and named
 * UI steps. It then compares whole snapshots of piece coordinates taken before and after. The
 * tests cover turning a column by a swipe, touches being blocked while the settings panel is open,
 * the highlighting of finished sides, the direction each scramble letter turns, and scramble codes
 * that hold unknown or no moves.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The turns, the solved check and the scrambles of the cube grid.
/// </summary>
public class CubeGridTests : GameTest
{
    [Fact]
    public void ASwipeOntoTheOtherSideOfTheSamePieceTurnsItsColumnThatWay()
    {
        var piece = Cell(1, 1, -1);
        var front = piece.faces[Direction.Fornt];
        // Going from the front face to the up face of the corner at (1, 1, -1) should turn the x =
        // 1 column, taking the piece to (1, 1, 1) with its old front face now on top.
        Swipe(At(1, 1, -1, Direction.Fornt), At(1, 1, -1, Direction.Up));
        Assert.Equal(new Vector3Int(1, 1, 1), piece.Coordinate);
        Assert.Same(front, piece.faces[Direction.Up]);
    }

    [Fact]
    public void ATouchWhileSettingsAreOpenIsKeptOffTheCube()
    {
        var solved = Coordinates();
        Run("click settingButton");
        Swipe(At(-1, 1, -1, Direction.Fornt), At(1, 1, -1, Direction.Fornt));
        Assert.Equal(solved, Coordinates());
        Assert.False(Grid.isCanReback);
    }

    [Fact]
    public void APieceOnTwoFinishedSidesLightsBoth()
    {
        // The highlight option is switched on in the settings panel, and the panel is closed
        // again, because the previous test shows that swipes do not reach the cube while it is
        // open.
        Run("click settingButton", "toggle doneHighLightToggle on", "click cancelButton");
        string[] middle = { At(-1, 0, -1, Direction.Fornt), At(1, 0, -1, Direction.Fornt) };
        string[] back = { At(1, -1, 1, Direction.Right), At(1, 1, 1, Direction.Right) };
        // E2 B2 E2 B2 leaves Up and Front finished and the cube unsolved.
        for (int i = 0; i < 8; i++)
        {
            // With i % 4 < 2, the steps i = 0, 1 and 4, 5 swipe the middle layer and 2, 3 and 6, 7
            // swipe the back. Each pair of equal swipes makes the half turns E2 B2 E2 B2.
            var layer = i % 4 < 2 ? middle : back;
            Swipe(layer[0], layer[1]);
        }
        Assert.False(Timer.isDone);
        // The edge piece at (0, 1, -1) lies on both finished sides, so both of its faces should be
        // white. The right face at (1, 0, 0) lies on an unfinished side and should stay gray.
        var piece = Cell(0, 1, -1).roundCubePiece;
        Assert.Equal(Color.white, MaterialColor(piece.upFace));
        Assert.Equal(Color.white, MaterialColor(piece.frontFace));
        Assert.Equal(Color.gray, MaterialColor(Cell(1, 0, 0).roundCubePiece.rightFace));
    }

    [Fact]
    public void EachScrambleLetterTurnsItsSideClockwiseAsSeenFromThatSide()
    {
        var start = Coordinates();
        // The piece is found by its index in the starting snapshot, and the same index in a later
        // snapshot shows where that piece went.
        Vector3Int After(string code, int x, int y, int z)
        {
            Scramble(code);
            return Coordinates()[Array.IndexOf(start, new Vector3Int(x, y, z))];
        }
        // U carries the front row to the left, D to the right; L carries the up row to the front,
        // F to the right.
        Assert.Equal(new Vector3Int(-1, 1, 0), After("U", 0, 1, -1));
        Assert.Equal(new Vector3Int(1, -1, 0), After("D", 0, -1, -1));
        Assert.Equal(new Vector3Int(-1, 0, -1), After("L", -1, 1, 0));
        Assert.Equal(new Vector3Int(1, 0, -1), After("F", 0, 1, -1));
        // F' takes the same top front piece that F sends right to the left instead, at (-1, 0,
        // -1).
        Assert.Equal(new Vector3Int(-1, 0, -1), After("F'", 0, 1, -1));
        // A half turn of the down side carries the bottom front middle piece straight across to
        // the back, from (0, -1, -1) to (0, -1, 1).
        Assert.Equal(new Vector3Int(0, -1, 1), After("D2", 0, -1, -1));
    }

    [Fact]
    public void AnUnknownLetterInASpacedCodeIsReportedAndSkipped()
    {
        var error = new StringWriter();
        var standard = Console.Error;
        Console.SetError(error);
        try
        {
            Scramble("R X");
        }
        finally
        {
            Console.SetError(standard);
        }
        Assert.Contains("存在未知字段", error.ToString());
        var skipped = Coordinates();
        // The result of "R" alone must match that of "R X", so the unknown X was skipped while R
        // was still played.
        Scramble("R");
        Assert.Equal(Coordinates(), skipped);
    }

    [Fact]
    public void AScrambleThatPlaysNoTurnLeavesLaterTurnsTheirTime()
    {
        // "XYZ" has no move at all; "X Y" has moves but no known letter.
        foreach (var code in new[] { "XYZ", "X Y" })
        {
            Scramble(code);
            var solved = Coordinates();
            Run("touch " + At(-1, 1, -1, Direction.Fornt), "move " + At(1, 1, -1, Direction.Fornt), "wait 0.1");
            // Coordinates must not have changed 0.1 seconds into the drag, and they must have
            // changed once another 0.5 seconds have passed and the finger is up. So the turn takes
            // time to play out even after a scramble that turned nothing.
            Assert.Equal(solved, Coordinates());
            Run("wait 0.5", "up");
            Assert.NotEqual(solved, Coordinates());
        }
    }
}
