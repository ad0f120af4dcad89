/*
 * Switches a button's child text between its starting look and a configured disabled look whenever
 * the Button component's enabled flag changes. Start records the starting font, style, size and
 * color, and Update polls the flag every frame but only writes the text settings on a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisabler : MonoBehaviour
{
    public Font disabledFont;
    public FontStyle disabledFontStyle;
    public int disabledFontSize;
    public Color disabledFontColor;

    private Font enabledFont;
    private FontStyle enabledFontStyle;
    private int enabledFontSize;
    private Color enabledFontColor;

    private Button button;
    private Text buttonText;

    void Start()
    {
        button = GetComponent<Button>();

        if (button)
        {
            buttonText = GetComponentInChildren<Text>();

            if (buttonText)
            {
                enabledFont = buttonText.font;
                enabledFontStyle = buttonText.fontStyle;
                enabledFontSize = buttonText.fontSize;
                enabledFontColor = buttonText.color;
            }
        }
    }

    /// <summary>
    /// Starts true, so a button already disabled when the scene starts gets the disabled look on
    /// its first Update.
    /// </summary>
    private bool isEnabled = true;

    void Update()
    {
        if (button.enabled != isEnabled)
        {
            isEnabled = button.enabled;
            if (isEnabled)
            {
                buttonText.font = enabledFont;
                buttonText.fontStyle = enabledFontStyle;
                buttonText.fontSize = enabledFontSize;
                buttonText.color = enabledFontColor;
            }
            else
            {
                buttonText.font = disabledFont;
                buttonText.fontStyle = disabledFontStyle;
                buttonText.fontSize = disabledFontSize;
                buttonText.color = disabledFontColor;
            }
        }
    }
}
