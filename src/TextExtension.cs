/*
 * Sets a UI Text to the translation of a key. If the object has an i18nText, it is first offered
 * the text shown before the change, which it keeps only while it has no origin text yet.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TextExtension
{
    public static void i18nT(this Text text, string value)
    {
        if (text.gameObject.GetComponent<i18nText>())
        {
            text.gameObject.GetComponent<i18nText>().OriginText = text.text;
        }

        text.text = i18n.T(value);
    }

    public static void i18nTFormat(this Text text, string format, params object[] args)
    {
        if (text.gameObject.GetComponent<i18nText>())
        {
            text.gameObject.GetComponent<i18nText>().OriginText = text.text;
        }

        text.text = i18n.TFormat(format, args);
    }
}
