/*
 * Each test starts from the fresh scene the base class builds and drives it with typed lines,
 * swipes between the screen points of stickers, clicks, keys and waits, then checks cell
 * coordinates and positions, mesh data, the timer and the settings model. A wait lets a turn or
 * tween finish; leaving it out keeps a turn still playing, which several tests use on purpose.
 * Calling Device.Start again mid-test restarts on the same PlayerPrefs file, so anything expected
 * to persist is checked after such a restart.
 */
using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job the game offers, run from the start with the player's input.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartBuildsTheCubeInTheCurrentSchemeAndFitsTheCamera()
    {
        var cells = Cells();
        // Size 3 has 27 positions; the hidden centre gives no cell, leaving 26.
        Assert.Equal(26, cells.Length);
        Assert.All(cells, cell => Assert.NotEmpty(cell.roundCube.whole.GetComponent<MeshFilter>().mesh.triangles));
        Assert.Contains(Color.red, Cell(0, 0, -1).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);
        // Size 3 on the design screen: 1.5 + 3 out along x and z.
        Assert.Equal(4.5f, Camera.main.transform.position.x, 3);
        Assert.Equal(-4.5f, Camera.main.transform.position.z, 3);
        // Before any turn the timer text shows zero with its whole part enlarged.
        Assert.Equal("<size=100>0</size>.00", TextOf("text"));
    }

    [Fact]
    public void SwipeAlongARowTurnsItAQuarterTurnThatWayWithTheSoundAndStartsTheTimer()
    {
        var piece = Cell(-1, 1, -1);
        // Swiping the top front row from left to right is a quarter turn about y: the piece at x =
        // −1 moves to x = 1 with the same z.
        Swipe(At(-1, 1, -1, Direction.Fornt), At(1, 1, -1, Direction.Fornt));
        Assert.Equal(new Vector3Int(1, 1, -1), piece.Coordinate);
        Assert.Equal(1, piece.transform.position.x, 3);
        Assert.Equal(-1, piece.transform.position.z, 3);
        // The grid's audio played once for the turn, and the first turn started the timer.
        Assert.Equal(1, Grid.GetComponent<AudioSource>().playCount);
        Assert.True(Timer.timing);
    }

    [Fact]
    public void TurningBackSolvesTheCubeStopsTheTimerAndLightsItWhole()
    {
        // Done highlighting is switched on first, so finished sides show white and the others
        // gray.
        Run("click settingButton", "toggle doneHighLightToggle on", "click cancelButton");
        // Both screen points are taken once, before turning: the same two points swiped the other
        // way turn the row back.
        var left = At(-1, 1, -1, Direction.Fornt);
        var right = At(1, 1, -1, Direction.Fornt);
        Swipe(left, right);
        // Up and Down are finished and lit; the turned row's other sides are dimmed.
        var piece = Cell(0, 1, -1).roundCubePiece;
        Assert.Equal(Color.white, MaterialColor(piece.upFace));
        Assert.Equal(Color.gray, MaterialColor(piece.frontFace));
        // One turn leaves the cube unsolved, so the timer is not done.
        Assert.False(Timer.isDone);

        Swipe(right, left);
        Assert.True(Timer.isDone);
        Assert.All(Cells(), cell => Assert.Equal(Color.white, MaterialColor(cell.roundCubePiece.frontFace)));
        // This style's edges keep their own colour: they are never dimmed.
        Assert.All(Cells(), cell => Assert.Equal(Color.white, MaterialColor(cell.roundCubePiece.frontEdge)));
    }

    [Fact]
    public void DragsOffTheCubeSpinItPinchesZoomAndKeysTurnASideUp()
    {
        var piece = Cell(1, 1, -1);
        var before = piece.transform.position;
        // A drag starting at 700, 100 turns the view: the piece's world x moves while its
        // coordinate does not.
        Run("touch 700 100", "move 600 100", "up");
        Assert.NotEqual(before.x, piece.transform.position.x, 2);
        Assert.Equal(new Vector3Int(1, 1, -1), piece.Coordinate);

        var distance = Camera.main.transform.position.magnitude;
        // Two fingers start about 180 apart (150, 100) and end about 460 apart (350, 300);
        // spreading them brings the camera closer.
        Run("touch 300 600 450 700", "move 250 550 500 750", "move 200 500 550 800", "up");
        Assert.True(Camera.main.transform.position.magnitude < distance);

        // Key F brings the front side up, so the front centre's front sticker ends 0.5 above the
        // piece's centre.
        Run("key F");
        var front = Cell(0, 0, -1);
        Assert.Equal(0.5f, front.faces[Direction.Fornt].transform.position.y - front.transform.position.y, 3);
    }

    [Fact]
    public void AScrambleCodeSpacedOrCompactResetsTheCubeAndPlaysIt()
    {
        var solved = Coordinates();
        // A scramble used while a turn still plays is ignored; the turn stays undoable.
        Run("touch " + At(-1, 1, -1, Direction.Fornt), "move " + At(1, 1, -1, Direction.Fornt), "up");
        // The undo flag stays true after the ignored scramble: the earlier turn can still be
        // undone.
        Scramble("R");
        Assert.True(Grid.isCanReback);
        // A played scramble changes the coordinates and clears the undo flag.
        Scramble("RUR'U2");
        var compact = Coordinates();
        Assert.NotEqual(solved, compact);
        Assert.False(Grid.isCanReback);

        // Each scramble starts from a solved cube, so the spaced code lands on the same
        // coordinates as the compact one.
        Scramble("R U R' U2");
        Assert.Equal(compact, Coordinates());

        // The saved-code button also plays a code; after a second's wait the cube is no longer
        // solved.
        Run("click settingButton", "click scrambleButton", "click useSaveCodeButton", "wait 1");
        Assert.NotEqual(solved, Coordinates());
    }

    [Fact]
    public void SolvingAScrambleRecordsItsTimeAndCodeWhichCanBeDeleted()
    {
        Scramble("R");
        // R' carries each of these sides to the next. On the turned layer's corner whose other two
        // sides face the camera, whichever side the scramble turned up, swipe from one to the other.
        Direction[] cycle = { Direction.Up, Direction.Fornt, Direction.Down, Direction.Back };
        // Corners on the x = 1 layer: 2 × y gives that corner's Up or Down side and 3 × z its
        // Front or Back side; the corner chosen has both stickers facing the camera.
        var c = Array.Find(Cells(), cell => cell.Coordinate.x == 1 && Math.Abs(cell.Coordinate.y) == 1 && Math.Abs(cell.Coordinate.z) == 1
            && Device.FacesCamera(cell.faces[(Direction)(2 * cell.Coordinate.y)]) && Device.FacesCamera(cell.faces[(Direction)(3 * cell.Coordinate.z)])).Coordinate;
        var ySide = (Direction)(2 * c.y);
        var zSide = (Direction)(3 * c.z);
        // For example, with ySide Up and zSide Fornt, Fornt follows Up in the cycle, so the swipe
        // runs from the Up sticker to the Front one.
        bool yFirst = cycle[(Array.IndexOf(cycle, ySide) + 1) % 4] == zSide;
        Swipe(At(c.x, c.y, c.z, yFirst ? ySide : zSide), At(c.x, c.y, c.z, yFirst ? zSide : ySide));
        Assert.True(Timer.isDone);

        // After a restart the record list shows the solve's time, to two decimals, and the code R.
        Device.Start();
        Run("click settingButton", "click rankButton");
        Assert.Matches(@"^时间     扰码\n0\.\d\d       R\n$", TextOf("rankText"));
        Run("click rankDeleteButton");
        Assert.Equal("当前并无记录", TextOf("rankText"));
        // A further restart shows the deletion was saved too.
        Device.Start();
        Run("click settingButton", "click rankButton");
        Assert.Equal("当前并无记录", TextOf("rankText"));
    }

    [Fact]
    public void UndoTurnsBackEveryMoveSinceTheRebuildAndIsInertWithNone()
    {
        var solved = Coordinates();
        // With no move made the undo button is disabled and its text gray.
        Assert.Contains("rebackButton is disabled", Run("click settingButton", "click rebackButton"));
        Assert.Equal(Color.gray, Find<Text>("rebackButton").color);
        Run("click cancelButton");
        Swipe(At(-1, 1, -1, Direction.Fornt), At(1, 1, -1, Direction.Fornt));
        Swipe(At(1, 1, -1, Direction.Fornt), At(1, -1, -1, Direction.Fornt));

        // Undo reverses both turns and closes the settings.
        Run("click settingButton", "click rebackButton", "wait 1");
        Assert.Equal(solved, Coordinates());
        Assert.Null(GameObject.Find("settingView"));

        // Undo while a turn still plays does nothing, and the cube stays free to undo it after.
        Run("touch " + At(-1, 1, -1, Direction.Fornt), "move " + At(1, 1, -1, Direction.Fornt), "up", "click settingButton", "click rebackButton", "wait 0.5");
        // The undo that was ignored left the last turn in place; this one reverses it.
        Run("click settingButton", "click rebackButton", "wait 1");
        Assert.Equal(solved, Coordinates());
    }

    [Fact]
    public void SettingsApplyAtOnceAndAreBackOnTheNextStart()
    {
        // The size changes while a turn still plays: the new cube is built whole and stays so.
        Run("touch " + At(-1, 1, -1, Direction.Fornt), "move " + At(1, 1, -1, Direction.Fornt), "up");
        // Size index 2 is 4 × 4 × 4: 64 − 8 hidden inner positions = 56 cells.
        Run("click settingButton", "pick cubeSizeDropdown 2", "toggle soundToggle off", "toggle timerToggle off",
            "toggle assistCameraToggle off", "pick easeTypeDropdown 1", "slide scrollVelocitySlider 200", "toggle landscapeToggle on", "wait 1");
        Assert.Equal(56, Cells().Length);
        Assert.Null(GameObject.Find("rotationTimeView"));
        Assert.Null(GameObject.Find("assistCameraImage"));
        Assert.Null(GameObject.Find("text"));
        // Landscape turns the screen, then the camera is fitted to it: 2 + 4 × 750 / 1334.
        Assert.Equal(1334, Screen.width);
        // 2 + 4 × 750 / 1334 ≈ 4.249.
        Assert.Equal(2 + 4 * 750f / 1334, Camera.main.transform.position.x, 3);

        var rebuilt = Coordinates();
        // After a restart the same size, coordinates, screen width, sound, ease and drag speed are
        // read back.
        Device.Start();
        Assert.Equal(rebuilt, Coordinates());
        Assert.Equal(1334, Screen.width);
        Run("click settingButton");
        Assert.False(Find<Toggle>("soundToggle").isOn);
        // Ease index 1 is INTERNAL_Zero, as the caption and the model show.
        Assert.Equal("INTERNAL_Zero", Find<Dropdown>("easeTypeDropdown").captionText.text);
        Assert.Equal("魔方滑动速度 : 200", TextOf("scrollVelocityText"));
        Assert.Equal(Ease.INTERNAL_Zero, Grid.model.easeType);
    }

    [Fact]
    public void TheLanguageComesFromTheSystemOnAFirstRunOrFromSettings()
    {
        // The prefs file has no language stored yet, so this restart takes English from the system
        // language.
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Device.Start();
        Run("click settingButton");
        Assert.Equal("Scramble", TextOf("scrambleButtonText"));
        Assert.Equal("Cube drag speed : 75", TextOf("scrollVelocityText"));
        // Language index 2 gives Traditional Chinese, from the next opening of the settings.
        Run("pick languageDropdown 2", "click cancelButton", "click settingButton");
        Assert.Equal("打亂", TextOf("scrambleButtonText"));
        Assert.Equal("魔方滑動速度 : 75", TextOf("scrollVelocityText"));
    }

    [Fact]
    public void AStyleAppliesAtOnceCanBeSavedUnderANameAndDeleted()
    {
        // The default style leaves this sharp corner vertex on the corner piece; style 1 rounds it
        // away.
        var corner = new Vector3(0.5f, 0.5f, 0.5f);
        Assert.Contains(corner, Cell(1, 1, 1).roundCube.whole.GetComponent<MeshFilter>().mesh.vertices);
        Run("click settingButton", "click styleSettingButton", "pick styleSelectDropdown 1");
        Assert.DoesNotContain(corner, Cell(1, 1, 1).roundCube.whole.GetComponent<MeshFilter>().mesh.vertices);
        Assert.NotNull(GameObject.Find("roundModeToggle"));
        // Built-in styles can be neither saved over nor deleted.
        Assert.Contains("styleSaveButton is disabled", Run("click styleSaveButton"));
        Assert.Contains("styleDeleteButton is disabled", Run("click styleDeleteButton"));

        Run("slide resolutionSlider 20", "type styleNameInput mine", "click styleSaveButton");
        Assert.Equal("mine", Grid.model.currentCubeStyle.name);
        Assert.Equal(3, Grid.model.cubeStyles.list.Count);
        // Resolution 20: six sides × 20 × 20 squares × 6 indices = 14,400.
        Assert.Equal(6 * 20 * 20 * 6, Cell(1, 1, 1).roundCube.whole.GetComponent<MeshFilter>().mesh.triangles.Length);
        Run("click styleSettingButton", "slide resolutionSlider 30", "click styleSaveButton");
        // Saving again under the same name updates the third entry instead of adding one.
        Assert.Equal(30, Grid.model.cubeStyles.list[2].resolution);

        // Deleting the saved style returns to the default one and its sharp corner.
        Run("click styleSettingButton", "click styleDeleteButton");
        Assert.Equal("标准", Grid.model.currentCubeStyle.name);
        Assert.Equal(2, Grid.model.cubeStyles.list.Count);
        Assert.Contains(corner, Cell(1, 1, 1).roundCube.whole.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void AColourSchemeAppliesAtOnceCanBeEditedSavedAndDeleted()
    {
        Run("click settingButton", "click colorSettingButton", "pick colorConfigsDropdown 1");
        // Scheme 1's down side is black, with no white on the down centre piece.
        Assert.Contains(Color.black, Cell(0, -1, 0).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);
        Assert.DoesNotContain(Color.white, Cell(0, -1, 0).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);

        Run("click frontColorEditButton", "type gInput 255", "slide bSlider 0.5");
        // Half of 255 shows as 127 in the blue field.
        Assert.Equal("127", Find<InputField>("bInput").text);
        Run("type colorConfigNameInput mine", "click colorConfigSaveButton");
        // Red stays at 1, green was set to 255 and blue to half: (1, 1, 0.5).
        var front = new Color(1, 1, 0.5f);
        Assert.Equal("mine", Grid.model.currentColorsConfig.name);
        Assert.Contains(front, Cell(0, 0, -1).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);
        // Saved again under its own name, the scheme keeps the edit when it is chosen again.
        Run("click colorSettingButton", "click frontColorEditButton", "type bInput 0", "click colorConfigSaveButton");
        // Switching to scheme 0 and back to the saved third one shows the blue set to 0.
        Run("click colorSettingButton", "pick colorConfigsDropdown 0", "pick colorConfigsDropdown 2");
        Assert.Contains(new Color(1, 1, 0), Cell(0, 0, -1).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);

        // Deleting returns to the default scheme with two left and a red front.
        Run("click colorSettingButton", "click colorConfigDeleteButton");
        Assert.Equal("标准", Grid.model.currentColorsConfig.name);
        Assert.Equal(2, Grid.model.colorsConfigs.list.Count);
        Assert.Contains(Color.red, Cell(0, 0, -1).roundCube.whole.GetComponent<MeshFilter>().mesh.colors);
    }

    [Fact]
    public void TenQuickTapsOnTheSettingsButtonRestoreTheDefaults()
    {
        // Size 4 is set first so the reset to the 26-cell default shows.
        Run("click settingButton", "pick cubeSizeDropdown 2", "click cancelButton", "wait 1.1");
        Assert.Equal(56, Cells().Length);
        for (int i = 0; i < 10; i++)
        {
            Run("click settingButton");
        }
        // After the ten taps the cube is back to size 3, and the restart shows the defaults were
        // stored.
        Run("wait 0.1");
        Assert.Equal(26, Cells().Length);
        Device.Start();
        Assert.Equal(26, Cells().Length);
    }

    [Fact]
    public void CancelOrEscapeClosesSettingsAndItsScreensAndResumesTheTimer()
    {
        Swipe(At(-1, 1, -1, Direction.Fornt), At(1, 1, -1, Direction.Fornt));
        Run("click settingButton");
        // While the settings are open the timer's elapsed time does not move.
        float paused = Timer.pastTime;
        Run("wait 0.5");
        Assert.Equal(paused, Timer.pastTime);

        // Escape closes the records screen, the settings and their background together, and the
        // timer runs again.
        Run("click rankButton", "key Escape");
        Assert.Null(GameObject.Find("rankView"));
        Assert.Null(GameObject.Find("settingView"));
        Assert.Null(GameObject.Find("backgroundImage"));
        Assert.True(Timer.timing);

        Run("click settingButton", "click cancelButton");
        Assert.Null(GameObject.Find("settingView"));
        Assert.True(Timer.timing);
    }

    [Fact]
    public void LinksOpenTheirAddressesAndTheAdButtonClearsTheToken()
    {
        // A stored token is read on this restart; the ad button later clears it.
        PlayerPrefs.SetString("FuckAD", "token");
        PlayerPrefs.Save();
        Device.Start();
        var console = new StringWriter();
        var standard = Console.Out;
        // The link buttons print their addresses to the console, so it is captured; the finally
        // restores it even if a click throws.
        Console.SetOut(console);
        try
        {
            Run("click settingButton", "click contactButton", "click scoreButton", "click donationButton", "click aDFuckButton");
        }
        finally
        {
            Console.SetOut(standard);
        }
        // Three buttons print an open-URL line each; the ad button prints none.
        Assert.Equal("open URL http://www.cube-studio.example\nopen URL market://details?id=com.example.acuber\nopen URL http://www.cube-studio.example\n", console.ToString());
        // The key is still stored, its value now empty, and the settings are closed.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("FuckAD", null));
        Assert.Null(GameObject.Find("settingView"));
    }
}
