/*
 * Keeps the user's settings in PlayerPrefs. SaveSettingModel writes every SettingModel field under
 * a key named after its SettingType member, and GetSettingModel reads each one back with its own
 * default, so a fresh or wiped store yields defaults. Bools and enums are stored as strings, and
 * lists and schemes as JSON. Reset wipes the whole store, and GetScale gives a UI scale factor
 * against a fixed design size.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Setting : MonoBehaviour
{

    /// <summary>
    /// The design resolution that GetScale compares the screen against.
    /// </summary>
    public static float width = 750;
    public static float height = 1334;

    public static float GetScale()
    {
        // Takes the smaller ratio so the design fits both ways. For example, a 1080 by 1920 screen
        // gives 1.44 and about 1.439, so the result is about 1.439.
        float widthFit = Screen.width / width;
        float heightFit = Screen.height / height;
        return Mathf.Min(widthFit, heightFit);
    }
    
    /// <summary>
    /// Round-trips a one-entry scheme list through JsonUtility and logs both results.
    /// </summary>
    void Test()
    {
        JSONColorsConfigs configs = new JSONColorsConfigs
        {
            list = new List<JSONColorsConfig>()
        };
        JSONColorsConfig a = new JSONColorsConfig("black", Color.white, Color.yellow, Color.red, Color.cyan, Color.blue, Color.gray, Color.black);

        configs.list.Add(a);
        string json = JsonUtility.ToJson(configs);
        Debug.Log(json);
        Debug.Log(JsonUtility.FromJson<JSONColorsConfigs>(json));
    }


    #region SAVE
    void SaveSetting(SettingType type, int value)
    {
        // The key is the enum member's name, so renaming a member orphans its stored value and the
        // read falls back to the default.
        SaveSetting(Enum.GetName(typeof(SettingType), type), value);
    }
    void SaveSetting(SettingType type, bool value)
    {
        SaveSetting(Enum.GetName(typeof(SettingType), type), Convert.ToString(value));
    }
    void SaveSetting(SettingType type, float value)
    {
        SaveSetting(Enum.GetName(typeof(SettingType), type), value);
    }
    void SaveSetting(SettingType type, string value)
    {
        SaveSetting(Enum.GetName(typeof(SettingType), type), value);
    }
    void SaveSetting(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }
    void SaveSetting(string name, bool value)
    {
        // Stored as "True" or "False" so the bool reader can parse it with Convert.ToBoolean.
        PlayerPrefs.SetString(name, Convert.ToString(value));
    }
    void SaveSetting(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }
    void SaveSetting(string name, string value)
    {
        PlayerPrefs.SetString(name, value);
    }

    public void SaveSettingModel(SettingModel model)
    {
        SaveSetting(SettingType.FuckAD, model.fuckADToken);
        SaveSetting(SettingType.AssistCamera, model.showAssistCamera);
        SaveSetting(SettingType.Sound, model.showSound);
        SaveSetting(SettingType.Timer, model.showTimer);
        SaveSetting(SettingType.DoneHighLight, model.showDoneHighLight);
        SaveSetting(SettingType.Landscape, model.showLandscape);
        SaveSetting(SettingType.FirstUsedScrambleCode, model.firstUsedScrambleCode);
        SaveSetting(SettingType.FirstUsedStyleSetting, model.firstUsedStyleSetting);
        SaveSetting(SettingType.FirstUsedColorSetting, model.firstUsedColorSetting);
        SaveSetting(SettingType.RotationTime, model.rotationTime);
        SaveSetting(SettingType.ScrollVelocity, model.scrollVelocity);
        SaveSetting(SettingType.AassistCameraSize, model.assistCameraSize);
        // Enums are stored by name rather than number, so reordering members keeps saved values
        // valid.
        SaveSetting(SettingType.Language, Enum.GetName(typeof(i18n.Language), model.language));
        SaveSetting(SettingType.CubeSize, Enum.GetName(typeof(CubeSize), model.cubeSize));
        SaveSetting(SettingType.EaseType, Enum.GetName(typeof(Ease), model.easeType));
        SaveSetting(SettingType.CubeStyles, JsonUtility.ToJson(model.cubeStyles));
        SaveSetting(SettingType.CurrentCubeStyle, JsonUtility.ToJson(model.currentCubeStyle));
        SaveSetting(SettingType.Rank, JsonUtility.ToJson(model.ranks));
        SaveSetting(SettingType.ColorsConfigs, JsonUtility.ToJson(model.colorsConfigs));
        SaveSetting(SettingType.CurrentColorsConfig, JsonUtility.ToJson(model.currentColorsConfig));
        // Writes the preferences to disk now instead of waiting for Unity to do so on quit.
        PlayerPrefs.Save();
    }
    #endregion

    #region GET
    /// <summary>
    /// The read overloads mirror the save overloads and return the given default when the key is
    /// absent.
    /// </summary>
    int GetSetting(SettingType type, int defaultValue)
    {
        return GetSetting(Enum.GetName(typeof(SettingType), type), defaultValue);
    }

    bool GetSetting(SettingType type, bool defaultValue)
    {
        return GetSetting(Enum.GetName(typeof(SettingType), type), defaultValue);
    }

    float GetSetting(SettingType type, float defaultValue)
    {
        return GetSetting(Enum.GetName(typeof(SettingType), type), defaultValue);
    }

    string GetSetting(SettingType type, string defaultValue)
    {
        return GetSetting(Enum.GetName(typeof(SettingType), type), defaultValue);
    }

    int GetSetting(string name, int defaultValue)
    {
        return PlayerPrefs.GetInt(name, defaultValue);
    }

    bool GetSetting(string name, bool defaultValue)
    {
        // A stored string that is not a boolean makes Convert.ToBoolean throw FormatException.
        return Convert.ToBoolean(PlayerPrefs.GetString(name, Convert.ToString(defaultValue)));
    }

    float GetSetting(string name, float defaultValue)
    {
        return PlayerPrefs.GetFloat(name, defaultValue);
    }

    string GetSetting(string name, string defaultValue)
    {
        return PlayerPrefs.GetString(name, defaultValue);
    }

    public SettingModel GetSettingModel()
    {
        // Each field falls back to its default when its key is absent. Scroll velocity defaults to
        // a tenth of the shorter screen side, which is 108 on 1080 by 1920, and language defaults
        // to the system language. Enum.Parse throws ArgumentException if a stored name no longer
        // matches a member. Absent JSON fields pass an empty string, which
        // JSONColorsConfig.FromJson turns into the built-in default.
        SettingModel model = new SettingModel
        {
            fuckADToken = GetSetting(SettingType.FuckAD, string.Empty),
            showAssistCamera = GetSetting(SettingType.AssistCamera, true),
            showSound = GetSetting(SettingType.Sound, true),
            showTimer = GetSetting(SettingType.Timer, true),
            showDoneHighLight = GetSetting(SettingType.DoneHighLight, false),
            showLandscape = GetSetting(SettingType.Landscape, false),
            
            firstUsedScrambleCode = GetSetting(SettingType.FirstUsedScrambleCode, true),
            firstUsedStyleSetting = GetSetting(SettingType.FirstUsedStyleSetting, true),
            firstUsedColorSetting = GetSetting(SettingType.FirstUsedColorSetting, true),

            rotationTime = GetSetting(SettingType.RotationTime, 0.25f),
            scrollVelocity = GetSetting(SettingType.ScrollVelocity, (int)(Mathf.Min(Screen.width, Screen.height) * 0.1f)),
            assistCameraSize = GetSetting(SettingType.AassistCameraSize, 300f),
            language = (i18n.Language)Enum.Parse(typeof(i18n.Language), GetSetting(SettingType.Language, Enum.GetName(typeof(i18n.Language), i18n.GetSystemLanguage()))),
            cubeSize = (CubeSize)Enum.Parse(typeof(CubeSize), GetSetting(SettingType.CubeSize, Enum.GetName(typeof(CubeSize), CubeSize.x3))),
            easeType = (Ease)Enum.Parse(typeof(Ease), GetSetting(SettingType.EaseType, Enum.GetName(typeof(Ease), Ease.OutQuint))),
            cubeStyles = JSONCubeStyles.FromJson(GetSetting(SettingType.CubeStyles, string.Empty)),
            currentCubeStyle = JSONCubeStyle.FromJson(GetSetting(SettingType.CurrentCubeStyle, string.Empty)),
            ranks = JSONRanks.FromJson(GetSetting(SettingType.Rank, string.Empty)),
            colorsConfigs = JSONColorsConfigs.FromJson(GetSetting(SettingType.ColorsConfigs, string.Empty)),
            currentColorsConfig = JSONColorsConfig.FromJson(GetSetting(SettingType.CurrentColorsConfig, string.Empty)),
        };
        return model;
    }
    #endregion

    #region RESET
    public void Reset()
    {
        // Deletes every key, so the next GetSettingModel returns all defaults. Unity's editor also
        // calls a MonoBehaviour method named Reset when the component is added or reset.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
    #endregion

}
