/*
 * Builds the whole main scene in code once the game starts, then switches it on. An inactive scene
 * root gets the two cameras, the event system, the canvas with its timer, and the cube grid; the
 * grid is given cell prefabs that are kept under a separate inactive root. After that, the UI
 * controller and each settings view are created. Every control is stored in its owner's field
 * through reflection and has its event bound to that owner's handler. Every field is filled while
 * the root is still inactive, so all of this wiring is in place before any component's Awake runs.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code: the cameras, the cube grid with its prefabs, the timer, the
/// settings button and the settings screens, wired as the scene file would wire them. Each object
/// takes the name of the field it fills; a button that no field names takes its handler's name.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// With no argument the attribute runs this static method once, after the first scene has
    /// loaded, so no scene file is needed to start it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void Load()
    {
        // Built inactive, as a loading scene is, so that Awake runs on wired objects.
        var scene = new GameObject("MainScene");
        scene.SetActive(false);
        // Prefabs stay under an inactive root: kept out of the scene, they are only copied.
        var prefabs = new GameObject("Prefabs");
        // Prefabs is never parented to the scene root, so the SetActive(true) at the end leaves it
        // inactive and its components never wake.
        prefabs.SetActive(false);

        #region Cube
        var mainCamera = Add<Camera>("Main Camera", scene.transform);
        mainCamera.gameObject.tag = "MainCamera";
        // Pitch 35.26° and yaw -45° give a forward vector of about (-0.577, -0.577, 0.577), which
        // is a cube's body diagonal, so this camera sees three faces at equal angles.
        mainCamera.transform.rotation = Quaternion.Euler(35.26f, -45, 0);
        var assistCamera = Add<Camera>("assistCamera", scene.transform);
        // Pitch -35.26° and yaw 135° give a forward vector of about (0.577, 0.577, -0.577),
        // exactly opposite the main camera's, so this camera sees the other three faces.
        assistCamera.transform.rotation = Quaternion.Euler(-35.26f, 135, 0);
        Add<EventSystem>("EventSystem", scene.transform);

        var facePrefab = Add<CubeFace>("facePrefab", prefabs.transform);
        // A square of 1 × 1 that is only 0.01 thick along y, so that raycasts can hit the face.
        facePrefab.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 1);

        var wholeCell = Add<CubeCell>("wholeCellPrefab", prefabs.transform);
        wholeCell.facePrefab = facePrefab.transform;
        wholeCell.roundCube = wholeCell.gameObject.AddComponent<RoundCube>();
        // RoundCubePieceMesh requires a MeshFilter and a MeshRenderer, so AddComponent adds both,
        // and Apply reads the MeshFilter.
        wholeCell.roundCube.whole = Add<RoundCubePieceMesh>("whole", wholeCell.transform);

        var pieceCell = Add<CubeCell>("pieceCellPrefab", prefabs.transform);
        pieceCell.facePrefab = facePrefab.transform;
        pieceCell.roundCubePiece = pieceCell.gameObject.AddComponent<RoundCubePiece>();
        // GetFields with no flags lists only public fields, and the type test skips colorConfig,
        // cubeStyle and roundXYZ, so each of the twelve mesh fields gets a child named after it.
        foreach (var field in typeof(RoundCubePiece).GetFields())
        {
            if (field.FieldType == typeof(RoundCubePieceMesh))
            {
                field.SetValue(pieceCell.roundCubePiece, Add<RoundCubePieceMesh>(field.Name, pieceCell.transform));
            }
        }

        var canvas = Add<Canvas>("Canvas", scene.transform).transform;
        var timer = Add<Timer>("timer", canvas);
        timer.text = Add<Text>("text", timer.transform);

        var cubeGrid = new GameObject("cubeGrid");
        cubeGrid.transform.SetParent(scene.transform);
        // A blank placeholder for the turn sound: 0.3 s of silence.
        cubeGrid.AddComponent<AudioSource>().clip = AudioClip.Create("turn", 13230, 1, 44100, false);
        var grid = cubeGrid.AddComponent<CubeGrid>();
        // assistCamera is set through reflection because it is not assigned directly like the
        // public fields below.
        Set(grid, "assistCamera", assistCamera);
        grid.timer = timer;
        grid.pieceCellPrefab = pieceCell.transform;
        grid.wholeCellPrefab = wholeCell.transform;
        grid.axis = new GameObject("axis").transform;
        grid.axis.SetParent(scene.transform);
        #endregion

        #region UI
        var ui = Add<UIController>("UIController", scene.transform);
        Set(ui, "cubeGrid", grid);
        Set(ui, "timer", timer);
        Set(ui, "setting", Add<Setting>("setting", scene.transform));
        var assistCameraImage = Field<RawImage>(ui, "assistCameraImage", canvas);
        assistCameraImage.transform.localPosition = new Vector3(-225, 517);
        Add<Button>("settingButton", canvas).onClick.AddListener(ui.OnSettingButtonClick);
        // The background image exists for the UI controller but starts hidden.
        Field<Image>(ui, "backgroundImage", canvas).gameObject.SetActive(false);

        // The settings view starts inactive; its controls go under contentView, not directly under
        // the view.
        var settingView = View<SettingView>(ui, "settingView", canvas);
        var content = settingView.contentView;
        Field<Button>(settingView, "rebackButton", content).onClick.AddListener(settingView.OnRebackButtonClick);
        Field<Dropdown>(settingView, "cubeSizeDropdown", content).onValueChanged.AddListener(settingView.OnCubeSizeChange);
        Field<Toggle>(settingView, "soundToggle", content).onValueChanged.AddListener(settingView.OnSoundToggleChange);
        Field<Toggle>(settingView, "timerToggle", content).onValueChanged.AddListener(settingView.OnTimerToggleChange);
        Field<Toggle>(settingView, "doneHighLightToggle", content).onValueChanged.AddListener(settingView.OnDoneHighLightToggleChange);
        Field<Toggle>(settingView, "landscapeToggle", content).onValueChanged.AddListener(settingView.OnLandscapeToggleChange);
        Field<Toggle>(settingView, "assistCameraToggle", content).onValueChanged.AddListener(settingView.OnAssistCameraToggleChange);
        var assistCameraSizeView = Field<RectTransform>(settingView, "assistCameraSizeView", content);
        Field<Text>(settingView, "assistCameraSizeText", assistCameraSizeView);
        Field<Slider>(settingView, "assistCameraSizeSlider", assistCameraSizeView).onValueChanged.AddListener(settingView.OnAssistCameraSizChange);
        Field<Dropdown>(settingView, "easeTypeDropdown", content).onValueChanged.AddListener(settingView.OnEaseTypeChange);
        var rotationTimeView = Field<RectTransform>(settingView, "rotationTimeView", content);
        Field<Text>(settingView, "rotationTimeText", rotationTimeView);
        var rotationTimeSlider = Field<Slider>(settingView, "rotationTimeSlider", rotationTimeView);
        // A slider's range is 0 to 1 by default, so this one runs from 0.1 to 1.
        rotationTimeSlider.minValue = 0.1f;
        rotationTimeSlider.onValueChanged.AddListener(settingView.OnRotationTimeChange);
        Field<Text>(settingView, "scrollVelocityText", content);
        Field<Slider>(settingView, "scrollVelocitySlider", content).onValueChanged.AddListener(settingView.OnScrollVelocityChange);
        // Button returns the button's transform, so the label Text becomes the button's child and
        // is also stored in the view's field before it gets its Chinese text.
        Label(Field<Text>(settingView, "scrambleButtonText", Button("scrambleButton", content, settingView.OnScrambleButtonClick)), "打乱");
        Label(Field<Text>(settingView, "styleSettingButtonText", Button("styleSettingButton", content, settingView.OnStyleSettingButtonClick)), "魔方样式");
        Label(Field<Text>(settingView, "colorSettingButtonText", Button("colorSettingButton", content, settingView.OnColorSettingButtonClick)), "配色方案");
        Field<Dropdown>(settingView, "languageDropdown", content).onValueChanged.AddListener(settingView.OnLanguageChange);
        // The inner call creates and stores iapButtonView first, and the restore button is placed
        // inside it; no handler is bound to that button here.
        Field<Button>(settingView, "restoreButton", Field<RectTransform>(settingView, "iapButtonView", content));
        Button("rankButton", content, settingView.OnRankButtonClick);
        Button("cancelButton", content, settingView.OnCancelButtonClick);
        Button("contactButton", content, settingView.OnContactButtonClick);
        Button("scoreButton", content, settingView.OnScoreButtonClick);
        Button("donationButton", content, settingView.OnDonationButtonClick);
        Button("aDFuckButton", content, settingView.OnADFuckButtonClick);

        // The owner is settingView, so the sub-view fills a field of SettingView while being
        // parented to the canvas, not to the settings view.
        var scrambleView = View<ScrambleView>(settingView, "scrambleView", canvas);
        scrambleView.gameObject.AddComponent<VerticalLayoutGroup>();
        content = scrambleView.contentView;
        Field<InputField>(scrambleView, "scrambleCodeInput", content).onValueChanged.AddListener(scrambleView.OnScrambleCodeInputEditing);
        Field<Button>(scrambleView, "useInputButton", content).onClick.AddListener(scrambleView.OnUseInputCodeButtonClick);
        Button("useSaveCodeButton", content, scrambleView.OnUseSaveCodeButtonClick);

        var rankView = View<RankView>(settingView, "rankView", canvas);
        content = rankView.contentView;
        Field<Text>(rankView, "rankText", content);
        Button("rankCancelButton", content, rankView.OnRankCancelButtonClick);
        Button("rankDeleteButton", content, rankView.OnRankDeleteButtonClick);

        var styleView = View<StyleSettingView>(settingView, "styleSettingView", canvas);
        content = styleView.contentView;
        Field<Dropdown>(styleView, "styleSelectDropdown", content).onValueChanged.AddListener(styleView.OnStyleSelectOptionsChange);
        Field<InputField>(styleView, "styleNameInput", content).onValueChanged.AddListener(styleView.OnStyleNameInputEditing);
        Field<Text>(styleView, "resolutionLabel", content);
        Field<Slider>(styleView, "resolutionSlider", content).onValueChanged.AddListener(styleView.OnResolutionSliderChange);
        Field<Text>(styleView, "roundnessLabel", content);
        var roundnessSlider = Field<Slider>(styleView, "roundnessSlider", content);
        // The minimum stays at the default 0, so the edge band is 0 to 7 squares wide.
        roundnessSlider.maxValue = 7;
        roundnessSlider.onValueChanged.AddListener(styleView.OnRoundnessSliderChange);
        Field<Toggle>(styleView, "faceModeToggle", content).onValueChanged.AddListener(styleView.OnFaceModeToggleClick);
        Field<Toggle>(styleView, "edgeSameColorToggle", content).onValueChanged.AddListener(styleView.OnEdgeSameColorToggleClick);
        Field<Toggle>(styleView, "faceSameColorToggle", content).onValueChanged.AddListener(styleView.OnFaceSameColorToggleClick);
        Field<Toggle>(styleView, "XYZRoundToggle", content).onValueChanged.AddListener(styleView.OnXYZRoundToggleClick);
        Field<Toggle>(styleView, "roundModeToggle", content).onValueChanged.AddListener(styleView.OnRoundModeToggleClick);
        Field<Toggle>(styleView, "xRoundToggle", content).onValueChanged.AddListener(styleView.OnXRoundToggleClick);
        AxisRoundness(styleView, "x", content).onValueChanged.AddListener(styleView.OnXRoundnessSliderChange);
        Field<Toggle>(styleView, "yRoundToggle", content).onValueChanged.AddListener(styleView.OnYRoundToggleClick);
        AxisRoundness(styleView, "y", content).onValueChanged.AddListener(styleView.OnYRoundnessSliderChange);
        Field<Toggle>(styleView, "zRoundToggle", content).onValueChanged.AddListener(styleView.OnZRoundToggleClick);
        AxisRoundness(styleView, "z", content).onValueChanged.AddListener(styleView.OnZRoundnessSliderChange);
        Field<Button>(styleView, "styleDeleteButton", content).onClick.AddListener(styleView.OnStyleDeleteButtonClick);
        Field<Button>(styleView, "styleSaveButton", content).onClick.AddListener(styleView.OnStyleSaveButtonClick);
        Button("styleCannelButton", content, styleView.OnStyleCannelButtonClick);

        // The dropdown and name field come first, then the colour rows in the order that
        // ShowRGBAWithSetSiblingIndex(3…9) assumes, then the picker.
        var colorsView = View<ColorsSettingView>(settingView, "colorsSettingView", canvas);
        content = colorsView.contentView;
        Field<Dropdown>(colorsView, "colorConfigsDropdown", content).onValueChanged.AddListener(colorsView.OnColorConfigOptionsChange);
        Field<InputField>(colorsView, "colorConfigNameInput", content).onValueChanged.AddListener(colorsView.OnColorConfigNameInputEditing);
        // Each edit button is a child of its colour preview image, so the content's children keep
        // the one-preview-per-row order.
        Button("frontColorEditButton", Field<Image>(colorsView, "frontColorPreview", content).transform, colorsView.OnFrontColorEditButtonClick);
        Button("backColorEditButton", Field<Image>(colorsView, "backColorPreview", content).transform, colorsView.OnBackColorEditButtonClick);
        Button("leftColorEditButton", Field<Image>(colorsView, "leftColorPreview", content).transform, colorsView.OnLeftColorEditButtonClick);
        Button("rightColorEditButton", Field<Image>(colorsView, "rightColorPreview", content).transform, colorsView.OnRightColorEditButtonClick);
        Button("upColorEditButton", Field<Image>(colorsView, "upColorPreview", content).transform, colorsView.OnUpColorEditButtonClick);
        Button("downColorEditButton", Field<Image>(colorsView, "downColorPreview", content).transform, colorsView.OnDownColorEditButtonClick);
        Button("edgeColorEditButton", Field<Image>(colorsView, "edgeColorPreview", content).transform, colorsView.OnEdgeColorEditButtonClick);
        // The picker's sliders and inputs are fields of RGBA itself and sit under its own
        // transform, not under the colours view.
        var rgba = Field<RGBA>(colorsView, "rgba", content);
        Field<Slider>(rgba, "rSlider", rgba.transform).onValueChanged.AddListener(rgba.OnRSliderChanged);
        Field<InputField>(rgba, "rInput", rgba.transform).onValueChanged.AddListener(rgba.OnRInputChanged);
        Field<Slider>(rgba, "gSlider", rgba.transform).onValueChanged.AddListener(rgba.OnGSliderChanged);
        Field<InputField>(rgba, "gInput", rgba.transform).onValueChanged.AddListener(rgba.OnGInputChanged);
        Field<Slider>(rgba, "bSlider", rgba.transform).onValueChanged.AddListener(rgba.OnBSliderChanged);
        Field<InputField>(rgba, "bInput", rgba.transform).onValueChanged.AddListener(rgba.OnBInputChanged);
        Field<Slider>(rgba, "aSlider", rgba.transform).onValueChanged.AddListener(rgba.OnASliderChanged);
        Field<InputField>(rgba, "aInput", rgba.transform).onValueChanged.AddListener(rgba.OnAInputChanged);
        Field<Button>(colorsView, "colorConfigSaveButton", content).onClick.AddListener(colorsView.OnSaveColorButtonClick);
        Field<Button>(colorsView, "colorConfigDeleteButton", content).onClick.AddListener(colorsView.OnDeleteColorButtonClick);
        Button("cancelColorEditButton", content, colorsView.OnCancelColorEditButtonClick);
        #endregion

        // Activation runs Awake on everything under the root except the views, which wake only
        // when they are first shown.
        scene.SetActive(true);
    }

    /// <summary>
    /// A new object of that name under parent, holding T; a UI object carries a RectTransform, a
    /// dropdown its caption and a button the Text that its view dims.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : Component
    {
        // Passing RectTransform replaces the plain Transform, so every object made here can be
        // laid out by the canvas.
        var go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false the new child keeps its default local position, rotation
        // and scale, so it sits at its parent's origin.
        go.transform.SetParent(parent, false);
        // Looking first lets T be a component the object already has: Add<RectTransform> returns
        // the one made by the constructor instead of adding a second.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (component is Dropdown dropdown)
        {
            // The caption Text is a child that takes the dropdown's own name.
            dropdown.captionText = Add<Text>(name, go.transform);
        }
        if (component is Button)
        {
            go.AddComponent<Text>();
        }
        return component;
    }

    /// <summary>
    /// Sets a private serialized field, as the scene file does.
    /// </summary>
    private static void Set(Component owner, string name, object value)
    {
        // GetField searches the owner's runtime type for public or non-public instance fields; a
        // private field declared only in a base class is not found, and a name with no match gives
        // null, so the next line throws.
        var field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // A GameObject-typed field receives the component's GameObject, so value must then be a
        // Component.
        field.SetValue(owner, field.FieldType == typeof(GameObject) ? ((Component)value).gameObject : value);
    }

    private static T Field<T>(Component owner, string name, Transform parent) where T : Component
    {
        // The object gets the field's name, so each field and the object that fills it share one
        // name.
        var component = Add<T>(name, parent);
        Set(owner, name, component);
        return component;
    }

    private static T View<T>(Component owner, string name, Transform parent) where T : BaseView
    {
        var view = Field<T>(owner, name, parent);
        // Hidden before contentView is added, so the whole view and its children stay inactive
        // until it is opened.
        view.gameObject.SetActive(false);
        // contentView is assigned directly, so each view's controls can be parented under it by
        // the caller.
        view.contentView = Add<RectTransform>("contentView", view.transform);
        return view;
    }

    private static Transform Button(string name, Transform parent, UnityEngine.Events.UnityAction handler)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(handler);
        // The transform is returned rather than the button, so callers can parent a label or nest
        // it under another control.
        return button.transform;
    }

    private static void Label(Text text, string chinese)
    {
        text.text = chinese;
        // The Chinese text is set before i18nText is added, so that text is already in place on
        // the label.
        text.gameObject.AddComponent<i18nText>();
    }

    /// <summary>
    /// One axis's rounding: its view holds its label and slider, 0 to 15 (half of resolution 30).
    /// </summary>
    private static Slider AxisRoundness(StyleSettingView view, string axis, Transform parent)
    {
        // With axis "x" this makes xRoundnessView, xRoundnessLabel and xRoundnessSlider, matching
        // the view's field names.
        var roundnessView = Field<RectTransform>(view, axis + "RoundnessView", parent);
        Field<Text>(view, axis + "RoundnessLabel", roundnessView);
        var slider = Field<Slider>(view, axis + "RoundnessSlider", roundnessView);
        // The minimum stays at the default 0.
        slider.maxValue = 15;
        return slider;
    }
}
