/*
 * Keeps a UI Text translated. It remembers the first text shown as a key, and on every language
 * change it replaces the shown text with i18n.T of that key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class i18nText : MonoBehaviour
{
    private string originText = string.Empty;

    public string OriginText
    {
        set
        {
            // The value is written only while it is still empty, so the first non-empty text stays
            // as the key.
            if (string.IsNullOrEmpty(originText))
                originText = value;
        }
        get => originText;
    }

    private void Awake()
    {
        OriginText = gameObject.GetComponent<Text>().text;
        i18n.languageChangedEvent += OnLanguageChangedEvent;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into a destroyed component.
        i18n.languageChangedEvent -= OnLanguageChangedEvent;
    }

    private void OnLanguageChangedEvent(i18n.Language language)
    {
        if (gameObject.GetComponent<Text>())
        {
            gameObject.GetComponent<Text>().text = i18n.T(originText);
        }
    }
}
