/*
 * Drives the question panel. Show writes the numbered label, sets the navigation buttons and
 * slides the panel open through the sibling UIPositionInterpolater. The three outcome methods each
 * leave exactly one of the correct, try-again and wrong views active, and Hide slides the panel
 * closed before clearing the label and views. IsResults switches to results wording and enables
 * Previous and Next.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestionUI : MonoBehaviour
{
    public Text QuestionLabel;
    
    public Button PreviousButton;
    public Button NextButton;

    public bool IsResults = false;

    public GameObject CorrectView; // Affiché quand la réponse est correcte
    public GameObject TryAgainView; // Affiché quand la réponse est fausse avec un essai restant
    public GameObject WrongView; // Affiché quand la réponse est fausse sans essai restant

    public delegate void OnAnimationFinished();

    UIPositionInterpolater interpolator;

    // Start is called before the first frame update
    void Start()
    {
        interpolator = GetComponent<UIPositionInterpolater>();

        if(QuestionLabel == null)
        {
            QuestionLabel = GetComponentInChildren<Text>();
        }
    }

    public void Show(Quiz quiz, int questionIndex, OnAnimationFinished then = null)
    {
        var question = quiz.questions[questionIndex];

        string text;
        if(IsResults)
            text = "Résultat {0}/{1} : {2}";
        else
            text = question.IsMultipleChoice ? "Question {0}/{1} : {2} (réponse multiple)" : "Question {0}/{1} : {2}";
        

        // The index is zero-based, so index 2 of five questions reads "3/5".
        this.QuestionLabel.text = string.Format(text,
            (questionIndex + 1).ToString(),
            quiz.questions.Count.ToString(),
            question.text
            );

        if (!IsResults)
        {
            PreviousButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(false);
        } else
        {
            // In results mode the buttons hide at the ends: for index 0 of three questions only
            // Next shows, and for index 2 only Previous shows.
            PreviousButton.gameObject.SetActive(questionIndex > 0);
            NextButton.gameObject.SetActive(questionIndex < quiz.questions.Count - 1);
        }
        

        // then is handed to the interpolator's finished callback, which runs once per animated
        // property of the Open state.
        interpolator.Move(PositionName.Open, animated: true, finished: () => {
            if (then != null)
            {
                then();
            }
        });
    }

    public void Correct()
    {
        TryAgainView.SetActive(false);
        WrongView.SetActive(false);
        CorrectView.SetActive(true);
    }

    public void TryAgain()
    {
        CorrectView.SetActive(false);
        WrongView.SetActive(false);
        TryAgainView.SetActive(true);
    }

    public void Wrong()
    {
        CorrectView.SetActive(false);
        TryAgainView.SetActive(false);
        WrongView.SetActive(true);
    }

    public void Hide(OnAnimationFinished then = null)
    {
        interpolator.Move(PositionName.Close, animated: true, finished: () => {
            this.QuestionLabel.text = "";
            CorrectView.SetActive(false);
            TryAgainView.SetActive(false);
            WrongView.SetActive(false);

            if (then != null)
            {
                then();
            }
        });
    }

    public void HideInstantly()
    {
        // Unlike Hide, this snaps closed without clearing the label or the outcome views.
        interpolator.Move(PositionName.Close, animated: false, finished: null);
    }
}
