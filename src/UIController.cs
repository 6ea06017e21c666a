/*
 * Drives the main screen. It loads the saved settings into the model field and applies them to the
 * cube grid, the language, the overlay images and the screen orientation. The settings panel's
 * callbacks replace that working copy and save it through Setting, and finished timed solves are
 * appended to its ranks before saving. The timer pauses while the panel is open and resumes when
 * the panel closes. Ten quick presses of the settings button reset all settings and rerun Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    [SerializeField] private SettingView            settingView             = null;
    [SerializeField] private RawImage               assistCameraImage       = null;
    [SerializeField] private CubeGrid               cubeGrid                = null;
    [SerializeField] private Setting                setting                 = null;
    [SerializeField] private Image                  backgroundImage         = null;
    [SerializeField] private Timer                  timer                   = null;

    private SettingModel                            model;
    private Single                                  deleteTime              = 0.0f;
    /// <summary>
    /// Counts settings-button presses in the current streak. Update triggers a full reset when the
    /// count reaches 10.
    /// </summary>
    private Int32                                   deleteCount             = 0;

    void Start() 
    {
        Application.targetFrameRate = 120;

        Init();
        timer.AddDoneCallback(SetTimerDoneHandler);
    }

    // Update is called once per frame
    void Update() 
    { 
        if(Input.GetKeyDown (KeyCode.Escape) && settingView.activeSelf)
        {
            timer.ResumeTiming();

            settingView.Dismiss();
        }

        // Each press sets deleteTime to 1 second, so the streak survives only while presses are
        // under a second apart. For example, ten presses 0.5 s apart reach 10 and reset
        // everything, while one 1.2 s gap drops the count to 0.
        if(deleteCount > 0)
        {
            deleteTime -= Time.deltaTime;
            if(deleteTime <= 0.0f)
            {
                deleteCount = 0;
            }

            if(deleteCount >= 10)
            {
                deleteCount = 0;

                setting.Reset();

                Init();
            }
        }
    }
    
    private void Init()
    {
        model = setting.GetSettingModel();
        i18n.Lang = model.language;

        cubeGrid.Reload(model);

        SetUIData();

        SetLandscape();

        // Even with zero delay the coroutine yields before scaling, so the camera scale is read
        // after the orientation request just above.
        StartCoroutine(DelaySetCameraSize(0.0f));
    }

    private void SetUIData()
    {
        assistCameraImage.rectTransform.sizeDelta = new Vector2(model.assistCameraSize, model.assistCameraSize);
        assistCameraImage.gameObject.SetActive(model.showAssistCamera);

        timer.text.gameObject.SetActive(model.showTimer);
    }

    private void SetTimerDoneHandler(Single pastTime, String scrambleCode)
    {
        if(String.IsNullOrEmpty(scrambleCode))
        {
            return;
        }

        // A model with no recorded ranks has a null list, so the list is created on the first
        // recorded solve.
        if(model.ranks.list == null)
        {
            model.ranks.list = new List<JSONRank>();
        }

        model.ranks.list.Add(new JSONRank(pastTime, scrambleCode));

        setting.SaveSettingModel(model);
    }

    private void DismissView()
    {
        backgroundImage.gameObject.SetActive(false);

        timer.ResumeTiming();
    }

    private void SetLandscape()
    {
        if(model.showLandscape)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;
        }
        else
        {
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
        }
    }

    private IEnumerator DelaySetCameraSize(Single delay)
    {
        yield return new WaitForSeconds(delay);
        cubeGrid.SetCameraScale(Setting.GetScale());
    }

    public void OnSettingButtonClick()
    {
        deleteTime = 1.0f;
        deleteCount++;

        // The backdrop is stretched to the screen and is shown only when the panel is about to
        // open, because activeSelf is read before the toggle below.
        backgroundImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        backgroundImage.gameObject.SetActive(!settingView.activeSelf);

        if(settingView.activeSelf)
        {
            timer.ResumeTiming();

            settingView.Dismiss();
        }
        else
        {
            timer.PauseTiming();

            settingView.Show(this.model, (SettingModel model) => {
                
                // The comparison must run before this.model is overwritten below, or both values
                // would match. The 0.7 s delay gives the orientation change from SetLandscape time
                // before the scale is read.
                if(this.model.showLandscape != model.showLandscape)
                {
                    StartCoroutine(DelaySetCameraSize(0.7f));
                }

                this.model = model;

                i18n.Lang = model.language;

                cubeGrid.Reload(model);

                setting.SaveSettingModel(this.model);
                SetLandscape();

            }, (SettingModel model) => {

                // This callback sets the grid's model directly instead of calling Reload. It then
                // refreshes only the overlay size and visibility.
                this.model = model;
                cubeGrid.model = this.model;

                i18n.Lang = model.language;

                setting.SaveSettingModel(this.model);

                SetUIData();

            }, (string scrambleCode)  => {

                cubeGrid.ScrambleWithCode(scrambleCode);

            }, () => {

                DismissView();
            });

            // Enables the reback button according to cubeGrid.isCanReback at the moment the panel
            // opens.
            settingView.EnableRebackButton(cubeGrid.isCanReback, () => {

                cubeGrid.Reback();
            });
        }
    }
}
