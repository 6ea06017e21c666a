/*
 * A colour picker with a slider and a text field for each channel. InitChangeColorHandle loads a
 * start colour and a handler; after that, any slider or field change updates its partner and sends
 * the rebuilt colour to the handler. Sliders run from 0 to 1 and fields hold whole numbers from 0
 * to 255. Two flags keep a slider update and a field update from feeding back into each other.
 */
using UnityEngine;
using UnityEngine.UI;

public class RGBA : MonoBehaviour
{
    public delegate void ColorChanging(Color color);

    static int max = 255;

    public Slider rSlider;
    public InputField rInput;
    public Slider gSlider;
    public InputField gInput;
    public Slider bSlider;
    public InputField bInput;
    public Slider aSlider;
    public InputField aInput;

    private ColorChanging changingHandle;
    private Color color;
    private bool initDone = false;
    private bool isSlidering = false, isInputing = false;

    static string ToString(float value)
    {
        // Floors to a whole step, so 0.5 gives 127.
        return Mathf.FloorToInt(value * max).ToString();
    }
    static float ToValue(string text)
    {
        // Text that fails to parse becomes 0. For example, "255" gives 1 and "128" gives about
        // 0.502.
        int.TryParse(text, out int value);
        return value / (float)max;
    }

    public void InitChangeColorHandle(Color originColor, ColorChanging handle)
    {
        // Cleared first so the slider writes below cannot push a half-loaded colour to the
        // handler. A null handle returns early and leaves the flag cleared, so later changes are
        // ignored.
        initDone = false;
        if (handle == null)
        {
            return;
        }
        color = originColor;
        changingHandle = handle;
        rSlider.value = originColor.r;
        gSlider.value = originColor.g;
        bSlider.value = originColor.b;
        aSlider.value = originColor.a;
        // Alpha cannot go below 0.8 through the slider.
        aSlider.minValue = 0.8f;
        // The fields are filled from the slider values, so they reflect any clamping by each
        // slider's range.
        rInput.text = ToString(rSlider.value);
        gInput.text = ToString(gSlider.value);
        bInput.text = ToString(bSlider.value);
        aInput.text = ToString(aSlider.value);
        initDone = true;
    }

    void ResetColor()
    {
        if (!initDone)
        {
            return;
        }
        color.r = rSlider.value;
        color.g = gSlider.value;
        color.b = bSlider.value;
        color.a = aSlider.value;
        if (changingHandle != null)
        {
            changingHandle(color);
        }
    }

    #region R
    public void OnRSliderChanged(float value)
    {
        if (isInputing)
        {
            return;
        }
        // While this flag is set, the field handler returns at once, so writing rInput here cannot
        // write back to the slider.
        isSlidering = true;
        rInput.text = ToString(value);
        ResetColor();
        isSlidering = false;
    }
    public void OnRInputChanged(string value)
    {
        if (isSlidering)
        {
            return;
        }
        // Mirrors the slider case: the slider handler ignores the value change this causes.
        isInputing = true;
        rSlider.value = ToValue(value);
        ResetColor();
        isInputing = false;
    }
    #endregion
    #region G
    public void OnGSliderChanged(float value)
    {
        if (isInputing)
        {
            return;
        }
        isSlidering = true;
        gInput.text = ToString(value);
        ResetColor();
        isSlidering = false;
    }
    public void OnGInputChanged(string value)
    {
        if (isSlidering)
        {
            return;
        }
        isInputing = true;
        gSlider.value = ToValue(value);
        ResetColor();
        isInputing = false;
    }
    #endregion
    #region B
    public void OnBSliderChanged(float value)
    {
        if (isInputing)
        {
            return;
        }
        isSlidering = true;
        bInput.text = ToString(value);
        ResetColor();
        isSlidering = false;
    }
    public void OnBInputChanged(string value)
    {
        if (isSlidering)
        {
            return;
        }
        isInputing = true;
        bSlider.value = ToValue(value);
        ResetColor();
        isInputing = false;
    }
    #endregion
    #region A
    public void OnASliderChanged(float value)
    {
        if (isInputing)
        {
            return;
        }
        isSlidering = true;
        aInput.text = ToString(value);
        ResetColor();
        isSlidering = false;
    }
    public void OnAInputChanged(string value)
    {
        if (isSlidering)
        {
            return;
        }
        isInputing = true;
        aSlider.value = ToValue(value);
        ResetColor();
        isInputing = false;
    }
    #endregion
}
