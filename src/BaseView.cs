/*
 * Base for the settings panels: Show stores the model and both callbacks, activates the object and
 * refreshes translated text. Dismiss runs the dismiss callback and then hides. ResizeContentView
 * sets the content height to fit its active children.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseView : MonoBehaviour
{
    public SettingModel model;
    public SettingCallback settingCallback;
    public ActionCallback dismissCallback;
    public RectTransform contentView;

    public virtual bool activeSelf
    {
        get {
            return gameObject.activeSelf;
        }
    }
    public virtual void Show(SettingModel model, SettingCallback settingCallback, ActionCallback dismissCallback)
    {
        this.model = model;
        this.settingCallback = settingCallback;
        this.dismissCallback = dismissCallback;
        gameObject.SetActive(true);
        #region Language
        i18n.RefreshLanguage();
        #endregion
    }

    public virtual void Dismiss()
    {
        dismissCallback();
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ResizeContentView()
    {
        if (contentView == null)
        {
            return;
        }
        float y = 0;
        foreach (RectTransform transform in contentView)
        {
            if (transform.gameObject.activeSelf)
            {
                // A child with a Text and no Button uses its preferred height, so wrapped text
                // fits. Buttons and any other children use their set height.
                if (transform.GetComponent<Text>() && transform.GetComponent<Button>() == null)
                {
                    y += transform.GetComponent<Text>().preferredHeight;
                }
                else
                {
                    y += transform.sizeDelta.y;
                }
                
            }
        }

        // Width is kept. For example, active children of 40 and 60 give a height of 100.
        contentView.sizeDelta = new Vector3(contentView.sizeDelta.x, y);
    }
}
