/*
 * Holds the translation state. The static constructor loads one NGettext catalog per Language from
 * Resources and starts in zh_CN. T and TFormat look text up in the catalog of the current
 * language. Setting Lang to a new value raises languageChangedEvent, so listeners such as i18nText
 * can re-translate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NGettext;
using UnityEngine;

public static class i18n
{
    public enum Language
    {
        [Remark("English")] en_US,
        [Remark("简体中文")] zh_CN,
        [Remark("繁体中文")] zh_TW
    }

    public delegate void OnLanguageChangedDelegate(Language language);

    private static string moPath;

    private static Dictionary<Language, ICatalog> catalogDict;

    private static Language lang;

    public static event OnLanguageChangedDelegate languageChangedEvent;

    static i18n()
    {
        moPath = "NGettext/";
        catalogDict = new Dictionary<Language, ICatalog>
        {
            {Language.zh_CN, GetCatlog(Language.zh_CN)},
            {Language.zh_TW, GetCatlog(Language.zh_TW)},
            {Language.en_US, GetCatlog(Language.en_US)}
        };
        lang = Language.zh_CN;
    }

    private static ICatalog GetCatlog(Language language)
    {
        // The path is moPath plus the enum name, for example NGettext/zh_CN; Resources.Load
        // returns null when nothing is there, and the throw that follows leaves the static
        // constructor as a TypeInitializationException.
        var textAsset = Resources.Load<TextAsset>(moPath + Enum.GetName(typeof(Language), language));
        using (var ms = new MemoryStream(textAsset.bytes))
        {
            // Catalog parses the whole stream in its constructor, so the MemoryStream can be
            // disposed on return.
            return new Catalog(ms);
        }
    }

    public static Language Lang
    {
        get => lang;
        set
        {
            if (lang == value)
                return;
            lang = value;
            RefreshLanguage();
        }
    }

    public static void RefreshLanguage()
    {
        // Can also be called directly to re-send the current language without changing it.
        if (languageChangedEvent != null)
        {
            languageChangedEvent(lang);
        }
    }

    public static string T(string text)
    {
        // NGettext returns the key itself when the catalog has no entry for it.
        return catalogDict[lang].GetString(text);
    }

    public static string TFormat(string format, params object[] args)
    {
        return string.Format(T(format), args);
    }

    public static Language GetSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
                return Language.zh_CN;
            case SystemLanguage.English:
                return Language.en_US;
        }

        // Every other system language falls back to zh_CN, and zh_TW is never chosen here.
        return Language.zh_CN;
    }

    public static string GetLanguageRemake(Language language)
    {
        return language.GetRemark();
    }
}
