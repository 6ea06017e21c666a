/*
 * Edits a SettingModel through a settings panel and hands each change back through two callbacks:
 * settingCallback, called via InvokeSettingCallback and held back while isSettingData is set, and
 * valueChange, called directly by the handlers. Show stores the model and callbacks, then
 * ResetUIData copies the model into every control under the isSettingData flag, so the change
 * events those assignments raise are not taken as user edits. The scramble, rank, style and colors
 * buttons hide this panel and open a sub-view that gets ReShow as its dismiss action. When that
 * sub-view closes, the panel is rebuilt from the model, which the sub-view may have replaced.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using DG.Tweening;

public class SettingView : BaseView
{
    [SerializeField]
    private ScrambleView scrambleView;
    [SerializeField]
    private RankView rankView;
    [SerializeField]
    private StyleSettingView styleSettingView;
    [SerializeField]
    private ColorsSettingView colorsSettingView;

    [SerializeField]
    private Button rebackButton;
    [SerializeField]
    private Dropdown cubeSizeDropdown;
    [SerializeField]
    private Toggle soundToggle;
    [SerializeField]
    private Toggle timerToggle;
    [SerializeField]
    private Toggle doneHighLightToggle;
    [SerializeField]
    private Toggle landscapeToggle;
    [SerializeField]
    private Toggle assistCameraToggle;
    [SerializeField]
    private GameObject assistCameraSizeView;
    [SerializeField]
    private Text assistCameraSizeText;
    [SerializeField]
    private Slider assistCameraSizeSlider;
    [SerializeField]
    private Dropdown easeTypeDropdown;
    [SerializeField]
    private GameObject rotationTimeView;
    [SerializeField]
    private Text rotationTimeText;
    [SerializeField]
    private Slider rotationTimeSlider;
    [SerializeField]
    private Text scrollVelocityText;
    [SerializeField]
    private Slider scrollVelocitySlider;

    [SerializeField]
    private Text scrambleButtonText;
    [SerializeField]
    private Text styleSettingButtonText;
    [SerializeField]
    private Text colorSettingButtonText;
    [SerializeField]
    private Dropdown languageDropdown;
    [SerializeField]
    private Transform iapButtonView;
    [SerializeField]
    private Button restoreButton;

    private ActionCallback rebackAction;
    private SettingCallback valueChange;
    private InputCallback scrambleCodeInput;

    private bool isSettingData;

    /// <summary>
    /// Reports the panel as active while any of its four sub-views is open, because opening one
    /// hides this GameObject first.
    /// </summary>
    public override bool activeSelf
    {
        get
        {
            return gameObject.activeSelf || colorsSettingView.activeSelf || styleSettingView.activeSelf || rankView.activeSelf || scrambleView.activeSelf;
        }
    }

    /// <summary>
    /// The model and all callbacks are stored before the GameObject is activated and filled, since
    /// ResetUIData reads model and the handlers reached from control events call the stored
    /// callbacks.
    /// </summary>
    public void Show(SettingModel model, SettingCallback settingCallback, SettingCallback valueChange, InputCallback scrambleCodeInput, ActionCallback dismissCallback)
    {
        this.model = model;
        this.settingCallback = settingCallback;
        this.valueChange = valueChange;
        this.scrambleCodeInput = scrambleCodeInput;
        this.dismissCallback = dismissCallback;
        gameObject.SetActive(true);

        i18n.RefreshLanguage();
        ResetUIData();
        SetIAPSomethingData();
    }
    /// <summary>
    /// Keeps rebackAction for OnRebackButtonClick and shows the state by tinting the Text on the
    /// button's own GameObject, white when enabled and gray when not.
    /// </summary>
    public void EnableRebackButton(bool enabled, ActionCallback rebackAction)
    {
        this.rebackAction = rebackAction;
        rebackButton.enabled = enabled;
        if (enabled)
        {
            rebackButton.gameObject.GetComponent<Text>().color = Color.white;
        }
        else
        {
            rebackButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }
    /// <summary>
    /// Also hides every sub-view, so closing the panel from any state leaves none of them open.
    /// </summary>
    public override void Dismiss()
    {
        base.Dismiss();

        colorsSettingView.Hide();
        scrambleView.Hide();
        styleSettingView.Hide();
        rankView.Hide();
    }
    /// <summary>
    /// Dismiss action handed to each sub-view: the controls are refilled from model first, which
    /// the sub-view may have replaced, and only then is the panel shown again.
    /// </summary>
    private void ReShow()
    {
        ResetUIData();
        gameObject.SetActive(true);
        i18n.RefreshLanguage();
    }
    /// <summary>
    /// Copies every model field into its control; isSettingData stays true until the last step so
    /// InvokeSettingCallback ignores the events these assignments raise.
    /// </summary>
    private void ResetUIData()
    {
        isSettingData = true;

        SetCubeSizeDropdownData();
        SetEaseTypeDropdownData();
        SetLanguageDropdownData();
        SetIAPSomethingData();

        assistCameraToggle.isOn = model.showAssistCamera;
        soundToggle.isOn = model.showSound;
        timerToggle.isOn = model.showTimer;
        doneHighLightToggle.isOn = model.showDoneHighLight;
        landscapeToggle.isOn = model.showLandscape;

        // Dropdown indices are the enum values cast to int, matching the option lists built above.
        cubeSizeDropdown.value = (int)model.cubeSize;
        easeTypeDropdown.value = (int)model.easeType;
        rotationTimeSlider.value = model.rotationTime;
        // The range is set before the value, so the value is not clamped by the previous range.
        // The slider range depends on the screen's shorter side. For example, on a 1080x1920
        // screen the max is 1080.
        scrollVelocitySlider.maxValue = Mathf.Min(Screen.width, Screen.height);
        scrollVelocitySlider.value = model.scrollVelocity;

        // Again the new 20%–80% range comes first. For example, on a 1080-wide screen the range
        // is 216–864.
        assistCameraSizeSlider.minValue = Mathf.Min(Screen.width, Screen.height) * 0.2f;
        assistCameraSizeSlider.maxValue = Mathf.Min(Screen.width, Screen.height) * 0.8f;
        assistCameraSizeSlider.value = model.assistCameraSize;

        rotationTimeText.i18nTFormat("转动动画持续时间 : {0:0.00}s", model.rotationTime);
        scrollVelocityText.i18nTFormat("魔方滑动速度 : {0}", model.scrollVelocity);
        assistCameraSizeText.i18nTFormat("辅助视角大小 : {0}", model.assistCameraSize);

        // The rotation time row is hidden for Ease.INTERNAL_Zero; OnEaseTypeChange applies the
        // same rule when the ease changes.
        rotationTimeView.SetActive(model.easeType != Ease.INTERNAL_Zero);
        assistCameraSizeView.SetActive(model.showAssistCamera);

        // All visibility changes come before ResizeContentView so the layout is sized for the rows
        // actually shown.
        iapButtonView.gameObject.SetActive(false);
        ResizeContentView();
        isSettingData = false;
    }
    /// <summary>
    /// Builds one option per CubeSize name in declaration order and selects the one whose position
    /// equals (int)model.cubeSize, so this relies on CubeSize values running 0, 1, 2 in that order;
    /// the caption is set directly as well.
    /// </summary>
    private void SetCubeSizeDropdownData()
    {
        cubeSizeDropdown.options = new List<Dropdown.OptionData>();
        string[] names = System.Enum.GetNames(typeof(CubeSize));
        for (int i = 0; i < names.Length; i++)
        {
            cubeSizeDropdown.options.Add(new Dropdown.OptionData(names[i]));

            if ((int)model.cubeSize == i)
            {
                cubeSizeDropdown.value = i;
                cubeSizeDropdown.captionText.text = names[i];
            }
        }
    }
    /// <summary>
    /// Same scheme as the cube size list, but the loop stops one short, so the last Ease name is
    /// never offered; OnEaseTypeChange casts the option index straight to Ease, so index and enum
    /// value have to agree.
    /// </summary>
    private void SetEaseTypeDropdownData()
    {
        easeTypeDropdown.options = new List<Dropdown.OptionData>();
        string[] names = System.Enum.GetNames(typeof(Ease));
        for (int i = 0; i < names.Length - 1; i++)
        {
            easeTypeDropdown.options.Add(new Dropdown.OptionData(names[i]));

            if ((int)model.easeType == i)
            {
                easeTypeDropdown.value = i;
                easeTypeDropdown.captionText.text = names[i];
            }
        }
    }
    /// <summary>
    /// Display names come from i18n.GetLanguageRemake; the selected index is (int)lang and
    /// OnLanguageChange casts the index back, so Language values must equal their positions in
    /// Enum.GetValues.
    /// </summary>
    private void SetLanguageDropdownData()
    {
        languageDropdown.options = new List<Dropdown.OptionData>();
        foreach (i18n.Language lang in System.Enum.GetValues(typeof(i18n.Language)))
        {
            string name = i18n.GetLanguageRemake(lang);
            languageDropdown.options.Add(new Dropdown.OptionData(name));

            if (model.language == lang)
            {
                languageDropdown.value = (int)lang;
                languageDropdown.captionText.text = name;
            }
        }
    }
    private void SetIAPSomethingData()
    {
    }

    /// <summary>
    /// Sends the model through settingCallback unless ResetUIData is refilling controls; callers of
    /// valueChange do not go through this check.
    /// </summary>
    private void InvokeSettingCallback()
    {
        if (isSettingData)
        {
            return;
        }
        settingCallback(model);
    }

    /// <summary>
    /// Scramble input from the sub-view goes straight to scrambleCodeInput, and ReShow runs when it
    /// closes.
    /// </summary>
    private void ShowScrambleView()
    {
        Hide();
        scrambleView.Show(model, scrambleCodeInput, ReShow);
    }
    private void ShowRankView()
    {
        Hide();
        // Rank view results replace model and go out through valueChange, while the style and
        // colors sub-views below report through InvokeSettingCallback.
        rankView.Show(model, (m) =>
        {
            model = m;
            valueChange(model);
        }, ReShow);
    }
    private void ShowStyleSettingView()
    {
        Hide();
        styleSettingView.Show(model, (m) =>
        {
            model = m;
            InvokeSettingCallback();
        }, ReShow);
    }
    private void ShowColorSettingView()
    {
        Hide();
        colorsSettingView.Show(model, (m) =>
        {
            model = m;
            InvokeSettingCallback();
        }, ReShow);
    }

    /// <summary>
    /// The label shows two decimals, so 0.256 reads as 0.26 while the model keeps the full float.
    /// </summary>
    public void OnRotationTimeChange(float value)
    {
        model.rotationTime = value;
        rotationTimeText.i18nTFormat("转动动画持续时间 : {0:0.00}s", model.rotationTime);
        valueChange(model);
    }
    public void OnScrollVelocityChange(float value)
    {
        // Truncated to int, so a slider value of 540.9 is stored as 540.
        model.scrollVelocity = (int)value;
        scrollVelocityText.i18nTFormat("魔方滑动速度 : {0}", model.scrollVelocity);
        valueChange(model);
    }
    /// <summary>
    /// The guard matters here because ResetUIData changes this slider's min and max before its
    /// value, which can clamp the slider and raise its change event with a clamped value that would
    /// otherwise overwrite model.assistCameraSize.
    /// </summary>
    public void OnAssistCameraSizChange(float value)
    {
        if (isSettingData)
        {
            return;
        }
        model.assistCameraSize = (int)value;
        assistCameraSizeText.i18nTFormat("辅助视角大小 : {0}", model.assistCameraSize);
        valueChange(model);
    }
    /// <summary>
    /// Showing or hiding the size row changes the content height, hence the resize before
    /// reporting.
    /// </summary>
    public void OnAssistCameraToggleChange(bool value)
    {
        model.showAssistCamera = value;
        assistCameraSizeView.SetActive(value);
        ResizeContentView();
        valueChange(model);
    }
    public void OnSoundToggleChange(bool value)
    {
        model.showSound = value;

        valueChange(model);
    }
    public void OnTimerToggleChange(bool value)
    {
        model.showTimer = value;

        valueChange(model);
    }
    public void OnDoneHighLightToggleChange(bool value)
    {
        model.showDoneHighLight = value;

        InvokeSettingCallback();
    }
    public void OnLandscapeToggleChange(bool value)
    {
        model.showLandscape = value;

        // Unlike the other toggles, this one also refreshes localized text, after the callback has
        // received the new value.
        InvokeSettingCallback();
        i18n.RefreshLanguage();
    }
    /// <summary>
    /// The option index is cast straight to CubeSize, matching the order built in
    /// SetCubeSizeDropdownData.
    /// </summary>
    public void OnCubeSizeChange(int value)
    {
        model.cubeSize = (CubeSize)value;
        InvokeSettingCallback();
    }
    /// <summary>
    /// Applies the same INTERNAL_Zero rule as ResetUIData and resizes for the changed row before
    /// reporting through valueChange.
    /// </summary>
    public void OnEaseTypeChange(int value)
    {
        model.easeType = (Ease)value;

        rotationTimeView.SetActive(model.easeType != Ease.INTERNAL_Zero);
        ResizeContentView();
        valueChange(model);
    }
    public void OnLanguageChange(int value)
    {
        model.language = (i18n.Language)value;
        InvokeSettingCallback();
    }

    public void OnScrambleButtonClick()
    {
        ShowScrambleView();
    }
    public void OnStyleSettingButtonClick()
    {
        ShowStyleSettingView();
    }
    public void OnColorSettingButtonClick()
    {
        ShowColorSettingView();
    }
    public void OnADFuckButtonClick()
    {
        model.fuckADToken = string.Empty;
        valueChange(model);
        Dismiss();
    }

    #region Button Event
    public void OnRankButtonClick()
    {
        ShowRankView();
    }
    /// <summary>
    /// The action stored by EnableRebackButton runs before the panel is dismissed.
    /// </summary>
    public void OnRebackButtonClick()
    {
        rebackAction();
        Dismiss();
    }
    public void OnCancelButtonClick()
    {
        Dismiss();
    }
    #endregion
    public void OnContactButtonClick()
    {
        // The UnityWebRequest is only used to read back its url for Application.OpenURL; the using
        // declaration disposes it when the method ends.
        using var request = new UnityWebRequest("www.cube-studio.example");
        Application.OpenURL(request.url);
    }
    public void OnScoreButtonClick()
    {
        // Opens the store details page for this package id through the market URI scheme, in the
        // same way as the contact button.
        var bundleId = "com.example.acuber";
        using var request = new UnityWebRequest($"market://details?id={bundleId}");
        Application.OpenURL(request.url);
    }
    public void OnDonationButtonClick()
    {
        using var request = new UnityWebRequest("www.cube-studio.example");
        Application.OpenURL(request.url);
    }
}
