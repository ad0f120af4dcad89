/*
 * Copies each Unity log message into an on-screen label while enabled, subscribing in OnEnable and
 * unsubscribing in OnDisable. ShowHide toggles the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppLogger : MonoBehaviour
{
    public Canvas canvas;
    public Text logLabel;

    //Add log listener
    void OnEnable()
    {
        Application.logMessageReceived += LogMessage;
    }

    //Remove log listener
    void OnDisable()
    {
        Application.logMessageReceived -= LogMessage;
    }

    //Callback method
    public void LogMessage(string message, string stackTrace, LogType type)
    {
        // Only the message is appended, one per line; the stack trace and log type are dropped.
        logLabel.text += message + "\n";
    }

    public void ShowHide()
    {
        if (canvas.isActiveAndEnabled)
            Hide();
        else
            Show();
    }

    public void Show()
    {
        canvas.enabled = true;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }
}
