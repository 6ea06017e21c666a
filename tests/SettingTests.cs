/*
 * Writes a changed settings model through Setting, checks that enum fields are stored in
 * PlayerPrefs by name, restarts and compares the model read back; also reads the defaults an empty
 * store gives. The catalog test switches i18n.Lang and looks texts up by their Simplified Chinese
 * source strings.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The settings store and the language catalogs.
/// </summary>
public class SettingTests : GameTest
{
    [Fact]
    public void ASavedModelComesBackFromItsFileWithEnumsStoredByName()
    {
        var setting = Object.FindObjectOfType<Setting>();
        var model = setting.GetSettingModel();
        model.language = i18n.Language.zh_TW;
        model.cubeSize = CubeSize.x5;
        model.easeType = Ease.INTERNAL_Zero;
        model.showSound = false;
        model.rotationTime = 0.6f;
        model.ranks.list.Add(new JSONRank(12.5f, "R U"));
        model.cubeStyles.list.Add(new JSONCubeStyle { name = "mine", canDelete = true, resolution = 12, xOver = true, xValue = 3 });
        // Two built-in styles come first, so the added one is at index 2.
        model.currentCubeStyle = model.cubeStyles.list[2];
        model.currentColorsConfig = new JSONColorsConfig("mine", Color.white, Color.yellow, Color.red, Color.cyan, Color.blue, Color.gray, Color.black);
        model.colorsConfigs.list.Add(model.currentColorsConfig);
        setting.SaveSettingModel(model);
        Assert.Equal("zh_TW", PlayerPrefs.GetString("Language", null));
        Assert.Equal("x5", PlayerPrefs.GetString("CubeSize", null));
        Assert.Equal("INTERNAL_Zero", PlayerPrefs.GetString("EaseType", null));

        Device.Start();
        // Comparing both models as JSON requires every serialised field to come back unchanged.
        Assert.Equal(JsonUtility.ToJson(model), JsonUtility.ToJson(Object.FindObjectOfType<Setting>().GetSettingModel()));
    }

    [Fact]
    public void AnEmptyStoreGivesTheDefaults()
    {
        var model = Object.FindObjectOfType<Setting>().GetSettingModel();
        Assert.Equal(CubeSize.x3, model.cubeSize);
        Assert.Equal(Ease.OutQuint, model.easeType);
        Assert.Equal(0.25f, model.rotationTime);
        // A tenth of the screen's shorter side.
        Assert.Equal(75, model.scrollVelocity);
        Assert.True(model.showSound && model.showTimer && model.showAssistCamera);
        Assert.False(model.showDoneHighLight || model.showLandscape);
        Assert.Empty(model.ranks.list);
        // A fresh store holds two schemes, the default first, and the first style, which cannot be
        // deleted.
        Assert.Equal(new[] { "标准", "V-Cube" }, model.colorsConfigs.list.Select(config => config.name));
        Assert.Equal("标准", model.currentColorsConfig.name);
        Assert.Equal(model.cubeStyles.list[0], model.currentCubeStyle);
        Assert.False(model.cubeStyles.list[0].canDelete);
    }

    [Fact]
    public void TextsComeFromTheCatalogOfTheCurrentLanguage()
    {
        i18n.Lang = i18n.Language.en_US;
        // The lookup key is the Simplified Chinese text; TFormat translates it and then formats
        // 0.5 as 0.50.
        Assert.Equal("Turn animation time : 0.50s", i18n.TFormat("转动动画持续时间 : {0:0.00}s", 0.5f));
        i18n.Lang = i18n.Language.zh_TW;
        Assert.Equal("目前並無記錄", i18n.T("当前并无记录"));
        i18n.Lang = i18n.Language.zh_CN;
        // For Simplified Chinese the key is returned as is.
        Assert.Equal("当前并无记录", i18n.T("当前并无记录"));
    }
}
