/*
 * Edits colour schemes. A dropdown picks a scheme from the model's list, seven preview images show
 * its face and edge colours, and a shared RGBA picker edits one colour at a time. Picking in the
 * dropdown applies that scheme at once through the setting callback. Name and colour edits stay in
 * a working copy until save adds or replaces a list entry by name and makes it current. Delete
 * removes the selected entry; if it was current by name, the first remaining entry takes its
 * place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorsSettingView : BaseView
{
    [SerializeField]
    Dropdown colorConfigsDropdown;
    [SerializeField]
    InputField colorConfigNameInput;

    [SerializeField]
    Image frontColorPreview;
    [SerializeField]
    Image backColorPreview;
    [SerializeField]
    Image leftColorPreview;
    [SerializeField]
    Image rightColorPreview;
    [SerializeField]
    Image upColorPreview;
    [SerializeField]
    Image downColorPreview;
    [SerializeField]
    Image edgeColorPreview;
    [SerializeField]
    RGBA rgba;
    [SerializeField]
    Button colorConfigDeleteButton;
    [SerializeField]
    Button colorConfigSaveButton;

    /// <summary>
    /// JSONColorsConfig is a struct, so these fields hold copies. Changing editColorConfig touches
    /// neither selectColorConfig nor any list entry until save writes it back.
    /// </summary>
    JSONColorsConfig selectColorConfig;
    JSONColorsConfig editColorConfig;

    public override void Show(SettingModel model, SettingCallback settingCallback, ActionCallback dismissCallback)
    {
        Debug.Log(JsonUtility.ToJson(model));
        this.selectColorConfig = model.currentColorsConfig;
        this.editColorConfig = model.currentColorsConfig;
        // base.Show must run before InitUIData, because InitUIData reads the model field that
        // base.Show assigns.
        base.Show(model, settingCallback, dismissCallback);
        InitUIData();
        ResetUIData();

    }

    void InitUIData()
    {
        rgba.gameObject.SetActive(false);

        // Drops any unsaved edits by copying the current scheme again.
        editColorConfig = model.currentColorsConfig;
        #region Color Config
        colorConfigsDropdown.options = new System.Collections.Generic.List<Dropdown.OptionData>();
        for (int i = 0; i < model.colorsConfigs.list.Count; i++)
        {
            JSONColorsConfig config = model.colorsConfigs.list[i];
            colorConfigsDropdown.options.Add(new Dropdown.OptionData(config.name));
            // Options are added in list order, so an option index is also a list index. The entry
            // whose name matches the current scheme becomes the shown choice.
            if (model.currentColorsConfig.name == config.name)
            {
                colorConfigsDropdown.value = i;
                colorConfigsDropdown.captionText.text = config.name;
            }
        }
        #endregion
        ResizeContentView();
    }

    void ResetUIData()
    {
        frontColorPreview.color = editColorConfig.frontColor;
        backColorPreview.color = editColorConfig.backColor;
        leftColorPreview.color = editColorConfig.leftColor;
        rightColorPreview.color = editColorConfig.rightColor;
        upColorPreview.color = editColorConfig.upColor;
        downColorPreview.color = editColorConfig.downColor;
        edgeColorPreview.color = editColorConfig.edgeColor;

        // Only user-made schemes fill in their name. A built-in scheme leaves the field empty, so
        // Save stays disabled until a new name is typed.
        if (editColorConfig.canDelete)
        {
            colorConfigNameInput.text = editColorConfig.name;
        } else {
            colorConfigNameInput.text = string.Empty;
        }

        EnableColorConfigDeleteButton();
        EnableColorConfigSaveButton();
    }

    void EnableColorConfigSaveButton()
    {
        // Disabling the Button component blocks clicks, and the Text on the same object is greyed
        // to match.
        colorConfigSaveButton.enabled = colorConfigNameInput.text.Length > 0;

        if (colorConfigSaveButton.enabled)
        {
            colorConfigSaveButton.gameObject.GetComponent<Text>().color = Color.white;
        } else {
            colorConfigSaveButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }

    void EnableColorConfigDeleteButton()
    {
        // Delete needs a selected scheme that has a non-empty name and is deletable.
        colorConfigDeleteButton.enabled = !string.IsNullOrEmpty(selectColorConfig.name) && selectColorConfig.canDelete;
        if (colorConfigDeleteButton.enabled)
        {
            colorConfigDeleteButton.gameObject.GetComponent<Text>().color = Color.white;
        } else {
            colorConfigDeleteButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }

    private void ShowRGBAWithSetSiblingIndex(int index)
    {
        if (!rgba.gameObject.activeSelf)
        {
            rgba.gameObject.SetActive(true);
        }
        // Each edit handler passes its own index, from 3 to 9, which moves the picker to that
        // position among its siblings. The resize follows because the now-active picker counts
        // toward the height.
        rgba.gameObject.transform.SetSiblingIndex(index);
        ResizeContentView();

    }

    #region Color Edit
    public void OnColorConfigNameInputEditing(string value)
    {
        editColorConfig.name = value;
        EnableColorConfigSaveButton();
    }
    public void OnColorConfigOptionsChange(int value)
    {
        // The pick takes effect at once: the previews reset, the scheme becomes current and the
        // callback passes the model on, with no save step.
        selectColorConfig = model.colorsConfigs.list[value];
        editColorConfig = selectColorConfig;
        ResetUIData();
        model.currentColorsConfig = selectColorConfig;
        settingCallback(model);
    }

    public void OnFrontColorEditButtonClick()
    {
        // The picker reports each change through this closure. It writes the working copy and the
        // matching preview, and nothing reaches the model until save.
        rgba.InitChangeColorHandle(editColorConfig.frontColor, (Color color) => {
            editColorConfig.frontColor = color;
            frontColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(3);
    }
    public void OnBackColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.backColor, (Color color) => {
            editColorConfig.backColor = color;
            backColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(4);
    }
    public void OnLeftColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.leftColor, (Color color) => {
            editColorConfig.leftColor = color;
            leftColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(5);
    }
    public void OnRightColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.rightColor, (Color color) => {
            editColorConfig.rightColor = color;
            rightColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(6);
    }
    public void OnUpColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.upColor, (Color color) => {
            editColorConfig.upColor = color;
            upColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(7);
    }
    public void OnDownColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.downColor, (Color color) => {
            editColorConfig.downColor = color;
            downColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(8);
    }
    public void OnEdgeColorEditButtonClick()
    {
        rgba.InitChangeColorHandle(editColorConfig.edgeColor, (Color color) => {
            editColorConfig.edgeColor = color;
            edgeColorPreview.color = color;
        });
        ShowRGBAWithSetSiblingIndex(9);
    }
    public void OnSaveColorButtonClick()
    {
        string name = colorConfigNameInput.text;
        // With an empty name nothing is stored and no callback fires, but the panel still
        // refreshes and closes.
        if (name.Length > 0)
        {
            bool found = false;
            for (int i = 0; i < model.colorsConfigs.list.Count; i++)
            {
                // Names are the identity: an existing name is not added again, but a saved scheme
                // takes the edits.
                if (model.colorsConfigs.list[i].name == name)
                {
                    found = true;
                    if (model.colorsConfigs.list[i].canDelete)
                    {
                        editColorConfig.canDelete = true;
                        model.colorsConfigs.list[i] = editColorConfig;
                    }
                    break;
                }
            }
            if (!found)
            {
                // Entries added here are always marked deletable.
                editColorConfig.canDelete = true;
                model.colorsConfigs.list.Add(editColorConfig);
            }

            // Becomes current even when the name matched an existing entry; a built-in entry's list
            // copy stays unchanged.
            model.currentColorsConfig = editColorConfig;
            settingCallback(model);
        }
        // InitUIData resets the working copy to the now-current scheme before the panel closes.
        InitUIData();
        Dismiss();
    }
    public void OnDeleteColorButtonClick()
    {
        if (!string.IsNullOrEmpty(selectColorConfig.name))
        {
            // This depends on the current scheme's canDelete flag. List.Remove compares the
            // selected struct field by field and removes the first equal entry.
            if (model.currentColorsConfig.canDelete)
            {
                model.colorsConfigs.list.Remove(selectColorConfig);
                //编辑的配置方案 也是被选中的 所以
                if (model.currentColorsConfig.name == selectColorConfig.name)
                {
                    // Falls back to the first remaining entry. For example, removing the current
                    // second of three schemes makes the first one current.
                    model.currentColorsConfig = model.colorsConfigs.list[0];
                    settingCallback(model);
                }
            }
        }
        // Redraws the dropdown and previews from the updated list; the panel stays open.
        InitUIData();
    }
    public void OnCancelColorEditButtonClick()
    {
        Dismiss();
    }
    #endregion
}
