/*
 * Checks the settings screens' own rules: slider values when the settings open, the order of the
 * record list, and a button that stays disabled while its field is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The settings screens' own rules.
/// </summary>
public class ViewTests : GameTest
{
    [Fact]
    public void OpeningSettingsKeepsTheDragSpeedAndAssistSizeOutOfTheSlidersOldRange()
    {
        Run("click settingButton");
        // The drag speed stays 75 on the slider, in its label and in the model, and the assist
        // camera size reads 300.
        Assert.Equal(75, Find<Slider>("scrollVelocitySlider").value);
        Assert.Equal("魔方滑动速度 : 75", TextOf("scrollVelocityText"));
        Assert.Equal(75, Grid.model.scrollVelocity);
        Assert.Equal(300, Find<Slider>("assistCameraSizeSlider").value);
    }

    [Fact]
    public void RecordsAreListedNewestFirstAndAnEmptyCodeShowsNone()
    {
        var setting = Object.FindObjectOfType<Setting>();
        var model = setting.GetSettingModel();
        // Added last, the 20.5 record is listed first; its empty code shows as 无, and both times
        // show two decimals.
        model.ranks.list.Add(new JSONRank(10, "R"));
        model.ranks.list.Add(new JSONRank(20.5f, string.Empty));
        setting.SaveSettingModel(model);
        Device.Start();
        Run("click settingButton", "click rankButton");
        Assert.Equal("时间     扰码\n20.50       无\n10.00       R\n", TextOf("rankText"));
    }

    [Fact]
    public void TheUseTypedCodeButtonIsInertWhileTheFieldIsEmpty()
    {
        // With the code field empty the button is disabled and gray, and the scramble screen stays
        // open.
        Assert.Contains("useInputButton is disabled", Run("click settingButton", "click scrambleButton", "click useInputButton"));
        Assert.Equal(Color.gray, Find<Text>("useInputButton").color);
        Assert.NotNull(GameObject.Find("scrambleView"));
    }
}
