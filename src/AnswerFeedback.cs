/*
 * Shows one of four answer outcomes by putting the matching sprite and text into TargetImage and
 * TargetText, then activating its own GameObject. Hide deactivates it, so the panel is visible
 * only between a Show and a Hide call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnswerFeedback : MonoBehaviour
{
    public Image TargetImage;
    public Text TargetText;

    public Sprite CorrectImage;
    public Sprite TryAgainImage;
    public Sprite WrongImage;

    public string CorrectText;
    public string TryAgainText; // à l'attention de l'étudiant
    public string LastTryText; // à l'attention de l'étudiant, dernier essai
    public string WrongText; // à l'attention de l'étudiant

    public enum Feedback
    {
        Correct, TryAgain, LastTry, Wrong
    }

    public void Show(Feedback feedback)
    {
        switch(feedback)
        {
            case Feedback.Correct:
                TargetImage.sprite = CorrectImage;
                TargetText.text = CorrectText;
                break;
            case Feedback.TryAgain:
                TargetImage.sprite = TryAgainImage;
                TargetText.text = TryAgainText;
                break;
            case Feedback.LastTry:
                // LastTry reuses the try-again sprite and differs from TryAgain only by its text.
                TargetImage.sprite = TryAgainImage;
                TargetText.text = LastTryText;
                break;
            case Feedback.Wrong:
                TargetImage.sprite = WrongImage;
                TargetText.text = WrongText;
                break;
        }

        // Activation comes after the contents are set, so the panel is shown already filled with
        // the new outcome.
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
