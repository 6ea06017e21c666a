/*
 * Edits cube display styles kept in model.cubeStyles.list. selectStyle is the entry chosen in the
 * dropdown, and editingStyle is the working copy that every toggle and slider writes into; nothing
 * reaches the list until OnStyleSaveButtonClick writes editingStyle back and makes it
 * model.currentCubeStyle. Fixed derives slider limits from resolution, roundness and the face and
 * round modes, and runs before ResetUIData copies editingStyle into the controls. isSettingData is
 * raised around those refills so the guarded handlers ignore the events the controls raise.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class StyleSettingView : BaseView
{
    [SerializeField]
    private Dropdown styleSelectDropdown;
    [SerializeField]
    private InputField styleNameInput;
    [SerializeField]
    private Text resolutionLabel;
    [SerializeField]
    private Slider resolutionSlider;
    [SerializeField]
    private Text roundnessLabel;
    [SerializeField]
    private Slider roundnessSlider;
    [SerializeField]
    private Toggle faceModeToggle;
    [SerializeField]
    private Toggle edgeSameColorToggle;
    [SerializeField]
    private Toggle faceSameColorToggle;
    [SerializeField]
    private Toggle XYZRoundToggle;
    [SerializeField]
    private Toggle roundModeToggle;
    [SerializeField]
    private Toggle xRoundToggle;
    [SerializeField]
    private GameObject xRoundnessView;
    [SerializeField]
    private Text xRoundnessLabel;
    [SerializeField]
    private Slider xRoundnessSlider;
    [SerializeField]
    private Toggle yRoundToggle;
    [SerializeField]
    private GameObject yRoundnessView;
    [SerializeField]
    private Text yRoundnessLabel;
    [SerializeField]
    private Slider yRoundnessSlider;
    [SerializeField]
    private Toggle zRoundToggle;
    [SerializeField]
    private GameObject zRoundnessView;
    [SerializeField]
    private Text zRoundnessLabel;
    [SerializeField]
    private Slider zRoundnessSlider;
    [SerializeField]
    private Button styleDeleteButton;
    [SerializeField]
    private Button styleSaveButton;

    private JSONCubeStyle selectStyle;
    private JSONCubeStyle editingStyle;
    private bool isSettingData;

    /// <summary>
    /// Both fields start from the current style. Edits change editingStyle, a copy of the struct,
    /// so the stored style changes only when it is saved.
    /// </summary>
    public override void Show(SettingModel model, SettingCallback settingCallback, ActionCallback dismissCallback)
    {
        selectStyle = model.currentCubeStyle;
        editingStyle = model.currentCubeStyle;

        base.Show(model, settingCallback, dismissCallback);

        InitUIData();
        // Raised before Fixed, because Fixed sets slider limits and, in round mode, slider values
        // whose events would otherwise reach the handlers; ResetUIData lowers it when done.
        isSettingData = true;
        Fixed();
        ResetUIData();
        ResizeContentView();
    }

    /// <summary>
    /// Discards unsaved edits by copying the current style again, then rebuilds the dropdown from
    /// the list and selects the entry whose name equals the current style's name; if no name
    /// matches, the selected index is left as it was.
    /// </summary>
    private void InitUIData()
    {
        editingStyle = model.currentCubeStyle;

        styleSelectDropdown.options = new List<Dropdown.OptionData>();
        for (int i = 0; i < model.cubeStyles.list.Count; i++)
        {
            var style = model.cubeStyles.list[i];
            styleSelectDropdown.options.Add(new Dropdown.OptionData(style.name));

            if (model.currentCubeStyle.name == style.name)
            {
                styleSelectDropdown.value = i;
                styleSelectDropdown.captionText.text = style.name;
            }
        }
    }
    private void ResetUIData()
    {
        isSettingData = true;

        // Resolution always spans 3 to 30; Fixed does not touch this range, since only the other
        // sliders depend on resolution.
        resolutionSlider.minValue = 3;
        resolutionSlider.maxValue = 30;
        faceModeToggle.isOn = editingStyle.faceMode;
        roundModeToggle.isOn = editingStyle.roundMode;
        edgeSameColorToggle.isOn = editingStyle.edgeSameColor;
        faceSameColorToggle.isOn = editingStyle.faceSameColor;

        xRoundToggle.isOn = editingStyle.xOver;
        yRoundToggle.isOn = editingStyle.yOver;
        zRoundToggle.isOn = editingStyle.zOver;

        resolutionSlider.value = editingStyle.resolution;
        roundnessSlider.value = editingStyle.roundness;
        xRoundnessSlider.value = editingStyle.xValue;
        yRoundnessSlider.value = editingStyle.yValue;
        zRoundnessSlider.value = editingStyle.zValue;

        // Styles that cannot be deleted show an empty name, so saving from one requires typing a
        // name and the save button starts disabled.
        if (editingStyle.canDelete)
        {
            styleNameInput.text = editingStyle.name;
        }
        else
        {
            styleNameInput.text = string.Empty;
        }
        resolutionLabel.i18nTFormat("分辨率 : {0}", editingStyle.resolution);
        roundnessLabel.i18nTFormat("边长 : {0}", editingStyle.roundness);
        xRoundnessLabel.i18nTFormat("左右面圆角率 : {0}", editingStyle.xValue);
        yRoundnessLabel.i18nTFormat("上下面圆角率 : {0}", editingStyle.yValue);
        zRoundnessLabel.i18nTFormat("前后面圆角率 : {0}", editingStyle.zValue);

        // With no axis rounded, the per-axis group is collapsed by SetXYZRoundValue(false), which
        // also zeroes the three values; otherwise the group is shown and each axis row follows its
        // own flag.
        if (!editingStyle.xOver && !editingStyle.yOver && !editingStyle.zOver)
        {
            SetXYZRoundValue(false);
        }
        else
        {
            XYZRoundToggle.isOn = true;
            roundModeToggle.gameObject.SetActive(true);
            xRoundToggle.gameObject.SetActive(true);
            yRoundToggle.gameObject.SetActive(true);
            zRoundToggle.gameObject.SetActive(true);
            xRoundnessView.gameObject.SetActive(editingStyle.xOver);
            yRoundnessView.gameObject.SetActive(editingStyle.yOver);
            zRoundnessView.gameObject.SetActive(editingStyle.zOver);
        }

        // These run after the name field is set, since the save button reads its text.
        EnableStyleSaveButton();
        EnableStyleDeleteButton();
        isSettingData = false;
    }
    private void EnableStyleSaveButton()
    {
        // Saving needs a non-empty name in the field; the Text on the button's GameObject is
        // tinted white or gray to match.
        styleSaveButton.enabled = styleNameInput.text.Length > 0;
        if (styleSaveButton.enabled)
        {
            styleSaveButton.gameObject.GetComponent<Text>().color = Color.white;
        }
        else
        {
            styleSaveButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }
    private void EnableStyleDeleteButton()
    {
        // Reads selectStyle, the saved entry, not editingStyle, so editing or renaming does not
        // change whether the shown style can be deleted.
        styleDeleteButton.enabled = !string.IsNullOrEmpty(selectStyle.name) && selectStyle.canDelete;
        if (styleDeleteButton.enabled)
        {
            styleDeleteButton.gameObject.GetComponent<Text>().color = Color.white;
        }
        else
        {
            styleDeleteButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }
    /// <summary>
    /// When the last axis flag is turned off, collapses the per-axis group and clears the master
    /// toggle; the content is resized either way.
    /// </summary>
    private void CheckHideXYZToggles()
    {
        if (!editingStyle.xOver && !editingStyle.yOver && !editingStyle.zOver)
        {
            OnXYZRoundToggleClick(false);
            XYZRoundToggle.isOn = false;
        }
        ResizeContentView();
    }

    /// <summary>
    /// Roundness max is a quarter of resolution rounded down: 20 gives 5, 7 gives 1. Per-axis max
    /// is half the resolution rounded down (20 gives 10, 7 gives 3), except in face mode where it
    /// equals roundness. In round mode each per-axis slider is pushed to its max.
    /// </summary>
    private void Fixed()
    {
        roundnessSlider.maxValue = Mathf.FloorToInt(editingStyle.resolution * 0.25f);
        if (!editingStyle.faceMode)
        {
            xRoundnessSlider.maxValue = Mathf.FloorToInt(editingStyle.resolution * 0.5f);
            yRoundnessSlider.maxValue = Mathf.FloorToInt(editingStyle.resolution * 0.5f);
            zRoundnessSlider.maxValue = Mathf.FloorToInt(editingStyle.resolution * 0.5f);
        }
        else
        {
            xRoundnessSlider.maxValue = editingStyle.roundness;
            yRoundnessSlider.maxValue = editingStyle.roundness;
            zRoundnessSlider.maxValue = editingStyle.roundness;
        }

        if (editingStyle.roundMode)
        {
            xRoundnessSlider.value = xRoundnessSlider.maxValue;
            yRoundnessSlider.value = yRoundnessSlider.maxValue;
            zRoundnessSlider.value = zRoundnessSlider.maxValue;
        }
    }
    /// <summary>
    /// Sets all three axis flags to value but zeroes the three values in both cases, so enabling
    /// the group starts every axis at 0; round mode is switched off and the group's controls are
    /// shown or hidden together.
    /// </summary>
    private void SetXYZRoundValue(bool value)
    {
        editingStyle.xOver = value;
        editingStyle.yOver = value;
        editingStyle.zOver = value;

        editingStyle.xValue = 0;
        editingStyle.yValue = 0;
        editingStyle.zValue = 0;

        xRoundToggle.isOn = value;
        yRoundToggle.isOn = value;
        zRoundToggle.isOn = value;

        roundModeToggle.isOn = false;

        roundModeToggle.gameObject.SetActive(value);
        xRoundToggle.gameObject.SetActive(value);
        yRoundToggle.gameObject.SetActive(value);
        zRoundToggle.gameObject.SetActive(value);
        xRoundnessView.gameObject.SetActive(value);
        yRoundnessView.gameObject.SetActive(value);
        zRoundnessView.gameObject.SetActive(value);
    }

    public void OnStyleNameInputEditing(string value)
    {
        editingStyle.name = value;
        EnableStyleSaveButton();
    }
    /// <summary>
    /// Picking a style replaces both copies and refills the controls under isSettingData, and,
    /// unlike edits, makes it current and reports it at once.
    /// </summary>
    public void OnStyleSelectOptionsChange(int value)
    {
        selectStyle = model.cubeStyles.list[value];
        editingStyle = selectStyle;
        isSettingData = true;
        Fixed();
        ResetUIData();
        model.currentCubeStyle = selectStyle;
        settingCallback(model);
    }
    /// <summary>
    /// Face mode and round mode exclude each other: turning this on switches the round mode toggle
    /// off, and Fixed recomputes the per-axis limits for the new mode.
    /// </summary>
    public void OnFaceModeToggleClick(bool value)
    {
        if (isSettingData)
        {
            return;
        }
        editingStyle.faceMode = value;
        if (editingStyle.faceMode)
        {
            roundModeToggle.isOn = false;
        }
        Fixed();
    }
    /// <summary>
    /// Mirror of the face mode handler: turning round mode on clears face mode before Fixed pushes
    /// the per-axis sliders to their max.
    /// </summary>
    public void OnRoundModeToggleClick(bool value)
    {
        if (isSettingData)
        {
            return;
        }
        editingStyle.roundMode = value;
        if (editingStyle.roundMode)
        {
            faceModeToggle.isOn = false;
        }
        Fixed();
    }
    public void OnFaceSameColorToggleClick(bool value)
    {
        editingStyle.faceSameColor = value;
    }
    public void OnEdgeSameColorToggleClick(bool value)
    {
        editingStyle.edgeSameColor = value;
    }
    public void OnXYZRoundToggleClick(bool value)
    {
        if (isSettingData)
        {
            return;
        }
        SetXYZRoundValue(value);
        ResizeContentView();
    }
    /// <summary>
    /// Each axis flag shows or hides its own slider row; CheckHideXYZToggles collapses the group
    /// once none is left.
    /// </summary>
    public void OnXRoundToggleClick(bool value)
    {
        editingStyle.xOver = value;
        xRoundnessView.gameObject.SetActive(value);
        CheckHideXYZToggles();
    }
    public void OnYRoundToggleClick(bool value)
    {
        editingStyle.yOver = value;
        yRoundnessView.gameObject.SetActive(value);
        CheckHideXYZToggles();
    }
    public void OnZRoundToggleClick(bool value)
    {
        editingStyle.zOver = value;
        zRoundnessView.gameObject.SetActive(value);
        CheckHideXYZToggles();
    }

    public void OnResolutionSliderChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        // Truncated to int, then Fixed recomputes the roundness and per-axis limits, which both
        // depend on resolution.
        editingStyle.resolution = (int)value;
        resolutionLabel.i18nTFormat("分辨率 : {0}", editingStyle.resolution);
        Fixed();
    }
    public void OnRoundnessSliderChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        // Roundness goes through Fixed because in face mode it is the per-axis maximum.
        editingStyle.roundness = (int)value;
        roundnessLabel.i18nTFormat("边长 : {0}", editingStyle.roundness);
        Fixed();
    }
    public void OnXRoundnessSliderChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        editingStyle.xValue = (int)value;
        xRoundnessLabel.i18nTFormat("左右面圆角率 : {0}", editingStyle.xValue);
    }
    public void OnYRoundnessSliderChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        editingStyle.yValue = (int)value;
        yRoundnessLabel.i18nTFormat("上下面圆角率 : {0}", editingStyle.yValue);
    }
    public void OnZRoundnessSliderChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        editingStyle.zValue = (int)value;
        zRoundnessLabel.i18nTFormat("前后面圆角率 : {0}", editingStyle.zValue);

    }

    public void OnStyleCannelButtonClick()
    {
        Dismiss();
    }
    public void OnStyleDeleteButtonClick()
    {
        // Only a named, deletable style is removed; if it was current, the first remaining list
        // entry becomes current and is reported. The dropdown is rebuilt in every case.
        if (!string.IsNullOrEmpty(selectStyle.name) && selectStyle.canDelete)
        {
            model.cubeStyles.list.Remove(selectStyle);
            if (model.currentCubeStyle.name == selectStyle.name)
            {
                model.currentCubeStyle = model.cubeStyles.list[0];
                settingCallback(model);
            }
        }
        InitUIData();
    }
    public void OnStyleSaveButtonClick()
    {
        var name = styleNameInput.text;
        if (name.Length > 0)
        {
            // Names are unique. Saving under an existing name does not add a copy; a saved style
            // takes the edits and a built-in one stays as it is.
            bool exsit = false;
            for (int i = 0; i < model.cubeStyles.list.Count; i++)
            {
                if (model.cubeStyles.list[i].name == name)
                {
                    exsit = true;
                    if (model.cubeStyles.list[i].canDelete)
                    {
                        editingStyle.canDelete = true;
                        model.cubeStyles.list[i] = editingStyle;
                    }
                    break;
                }
            }
            if (!exsit)
            {
                // New entries are marked deletable, so styles saved here can later be removed.
                editingStyle.canDelete = true;
                model.cubeStyles.list.Add(editingStyle);
            }
            model.currentCubeStyle = editingStyle;
            settingCallback(model);
        }
        // Runs even when the name was empty and nothing was saved: the dropdown is rebuilt from
        // the list and editingStyle reloaded before the view closes.
        InitUIData();
        Dismiss();
    }
}
