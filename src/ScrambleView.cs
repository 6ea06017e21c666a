/*
 * Gets a scramble from the user: typed text, or a random pick from a fixed list, goes to an input
 * callback and the panel closes. The use-typed button stays disabled while the field is empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScrambleView : BaseView
{
    [SerializeField]
    InputField scrambleCodeInput;
    [SerializeField]
    Button useInputButton;

    InputCallback inputCallback;

    /// <summary>
    /// This overload takes an InputCallback instead of a SettingCallback. It does not call
    /// base.Show, so it repeats that method's steps and leaves settingCallback as it was.
    /// </summary>
    public void Show(SettingModel model, InputCallback inputCallback, ActionCallback dismissCallback)
    {
        this.model = model;
        this.inputCallback = inputCallback;
        this.dismissCallback = dismissCallback;
        gameObject.SetActive(true);

        scrambleCodeInput.text = string.Empty;
        EnableUseInputButton();

        #region Language
        i18n.RefreshLanguage();
        #endregion

        // Waits 0.01 seconds, then forces the vertical layout group to lay out its children again.
        StartCoroutine(delay());
    }

    IEnumerator delay()
    {
        yield return new WaitForSeconds(0.01f);
        GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
    }

    void EnableUseInputButton()
    {
        // An empty field disables the button and greys its text.
        useInputButton.enabled = scrambleCodeInput.text.Length > 0;

        if (useInputButton.enabled)
        {
            useInputButton.gameObject.GetComponent<Text>().color = Color.white;
        } else {
            useInputButton.gameObject.GetComponent<Text>().color = Color.gray;
        }
    }

    #region Scramble
    public void OnScrambleCodeInputEditing(string value)
    {
        EnableUseInputButton();
    }
    public void OnUseInputCodeButtonClick()
    {
        // The field text goes to the callback as typed, then the panel closes.
        inputCallback(scrambleCodeInput.text);
        Dismiss();
    }
    public void OnUseSaveCodeButtonClick()
    {
        string [] scrambleCodes = {
            "B D2 U R2 D2 L2 B2 L2 U2 F2 R2 U L' F' D B' U' B' L2 R B", "L U L2 D2 B2 R' D2 R' D2 R2 F2 U2 B L U L2 R2 B' U", "U F B2 U' F2 U2 R2 B2 D F2 U F2 D R' B' R U' L' F D R'", "B R' L2 U2 L2 D2 B' U2 F2 U2 L2 D2 U' B F2 R D' B' U2", "B' U2 B D2 U2 B' F' R2 F' R2 U2 L D B2 D B' R' B2 F2 D", "R2 B' R2 F' R2 U2 F D2 F' R2 B U2 D' L' F2 L R2 F' D F' U", "L2 U B2 D2 R2 U R2 B2 U2 F2 B' R2 D U' F' L B D L' R'", "R2 F D' B' R D2 F2 D' R2 D2 L2 B' R2 B R2 L2 U2 F2", "R D2 L B2 U D R F D2 F R2 F2 R2 F2 L2 D2 R2 L2 B R D2", "B R' U2 B D2 R2 F2 D2 L2 B2 F' D2 R2 U2 L D' U' R D' B F", "D2 L F B2 L2 R2 U F2 U B2 D' B2 F' D' R' D L F R'", "D' B2 U' L D2 F D L F2 U2 B2 D2 F2 R2 F2 L' F2 B2 D' L2", "R2 D2 L2 B' R2 B' F2 D2 B F' U2 R' B' F' R' F' U' L' F' L2", "F2 L2 D U2 L2 B2 D' F2 U L2 B2 F' U' R B2 F L D' L2 B' R'", "B' D' F' D2 R2 F2 D R F2 R' F2 U2 R2 D2 B2 D2 R D F", "F2 L2 D2 F2 U' F2 L2 D2 L2 U2 F2 B' L R2 D R' D F' D2 L' U'", "D R2 U R2 U L2 U2 F2 D' L2 B2 U2 R' U' L U' L' F' D' B L'", "D2 F' D2 B D2 B2 D2 U2 R2 D2 F U R' F' L D' R' U2 B L2", "D2 B2 F' U2 L2 B2 F' L2 F' U2 R2 D R2 F' R' B U' L D", "B' L D2 F' U2 L' F U L2 U2 B2 L2 B2 D2 F2 D' F U'"
        }    ;
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to 19
        // over the 20 entries.
        string scrambleCode = scrambleCodes[UnityEngine.Random.Range(0, scrambleCodes.Length)];
        inputCallback(scrambleCode);
        Dismiss();
    }

    #endregion
}
