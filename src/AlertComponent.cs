/*
 * Shows a message in a panel and keeps a callback that runs only when the user confirms; closing
 * without confirming drops it unrun.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertComponent : MonoBehaviour
{
    public delegate void OnConfirm();

    public Text label;

    private OnConfirm onConfirm;

    public void Open(string message, OnConfirm callback)
    {
        label.text = message;
        gameObject.SetActive(true);
        onConfirm = callback;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Confirm()
    {
        // Closing comes first, so a callback that reopens the panel leaves it shown.
        Close();

        if (onConfirm != null)
        {
            onConfirm();
        }
    }
}
