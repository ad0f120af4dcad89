/*
 * Drives the explore, quiz and results phases for a placed model. It shows answer markers from the
 * model's POI list through the POITracker, and uses the HUD for questions and feedback.
 * initializeQuiz must run first, because the phase methods read the quiz, the POI list and the
 * animator it stores. In the quiz phase each selected POI becomes an answer; validation shows
 * feedback, waits one second, then repeats the question, moves on or finishes. Validated answers
 * are kept per question for scoring and results, and Stop resets all of it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuizManager : MonoBehaviour
{
    public delegate void OnFinished();

    public HUDManager HUD;
    public POITracker POITracker;
    public bool AutoStartExplore = false;

    public GameObject RightPOIPrefab;
    public GameObject WrongPOIPrefab;

    /// <summary>
    /// Position of the shown question in quiz.questions, shared by the quiz and results phases.
    /// </summary>
    private int questionIndex;
    private Quiz quiz;
    private POIList poiList;

    /// <summary>
    /// Attempts at the current question, starting at 1; after maxTries attempts the question is
    /// closed whatever the answer.
    /// </summary>
    private int tries = 1;
    public int maxTries = 2;

    /// <summary>
    /// Holds only validated answers, one entry per question; a question validated again keeps its
    /// latest answers.
    /// </summary>
    private Dictionary<Question, List<Answer>> userAnswers = new Dictionary<Question, List<Answer>>();
    /// <summary>
    /// Answers picked for the current question and not yet validated.
    /// </summary>
    private List<Answer> currentAnswers = new List<Answer>();

    /// <summary>
    /// Set while an answer's feedback is shown, so taps then are no new answer.
    /// </summary>
    private bool showingFeedback;

    /// <summary>
    /// The phase startQuestion follows; the entry checks in the Set methods read the HUD's state
    /// instead.
    /// </summary>
    private SimulationState state;

    private Animator objectAnimator;

    // Use this for initialization
    protected void Start()
    {
       
    }

    public void initializeQuiz(Quiz quiz, GameObject obj)
    {
        this.quiz = quiz;

        // The POI list and the animator are looked up first, so exploring tracks this model's POIs.
        poiList = POIList.POIListInGameObject(obj);
        // Without a POI list the method returns before any phase is set and before the results
        // button is touched.
        if (poiList == null)
        {
            Debug.LogError("A POI List must be associated to a quiz object model.");
            return;
        }

        objectAnimator = obj.GetComponent<Animator>();

        // With AutoStartExplore the explore phase begins at once; otherwise the HUD stays idle
        // with the explore button highlighted.
        if (AutoStartExplore)
        {
            SetExplore();
        }
        else
        {
            state = SimulationState.Idle;
            HUD.ChangeSimulationState(state);
            HUD.SetHighlighted(HUD.ExploreButton, true);
        }


        HUD.ResultsButton.enabled = false;
    }

    public void SetExplore()
    {
        // Returns when the HUD is already exploring, so a repeated tap neither tracks the POIs
        // again nor fires the trigger twice.
        if (HUD.SimulationState == SimulationState.Explore)
            return;

        state = SimulationState.Explore;
        HUD.ChangeSimulationState(state);

        POITracker.TrackPOIs(poiList.POIs, false, delegate (ModelPOI poi, bool isSelected)
        {
            HUD.ShowPOI(poi);
        });

        if (objectAnimator)
        {
            objectAnimator.SetTrigger("explore");
        }
    }

    public void SetQuiz()
    {
        if (HUD.SimulationState == SimulationState.Quiz)
            return;

        state = SimulationState.Quiz;
        HUD.ChangeSimulationState(state);
        // Starts at the current questionIndex, which Stop and SetResults reset to 0 but SetQuiz
        // does not.
        startQuestion();

        if (objectAnimator)
        {
            objectAnimator.SetTrigger("quiz");
        }
    }

    public void SetResults()
    {
        if (HUD.SimulationState == SimulationState.Results)
            return;

        state = SimulationState.Results;
        HUD.ChangeSimulationState(state);

        // Results are always reviewed from the first question.
        questionIndex = 0;

        startQuestionResults();

        if (objectAnimator)
        {
            objectAnimator.SetTrigger("results");
        }
    }

    public void Stop()
    {
        // Ends the wait after an answer's feedback and does its hiding, so no question of the
        // stopped quiz comes back.
        StopAllCoroutines();
        HUD.Feedback.Hide();
        HUD.ValidateChoicesButton.gameObject.SetActive(false);
        HUD.QuestionView.Hide();
        HUD.ChangeSimulationState(SimulationState.Idle);
        HUD.PoiDisplay.Hide();
        POITracker.StopTrackingPOI();

        // With tries back at 1 and both answer collections empty, HasAnswers is false, so leaving
        // afterwards needs no confirmation.
        questionIndex = 0;
        tries = 1;
        showingFeedback = false;
        userAnswers = new Dictionary<Question, List<Answer>>();
        currentAnswers = new List<Answer>();
    }

    #region Question start
    /// <summary>
    /// Restarts the current question for the stored phase; in the idle or explore phase it does
    /// nothing.
    /// </summary>
    private void startQuestion()
    {
        switch (state)
        {
            case SimulationState.Quiz:
                startQuestionQuiz();
                break;
            case SimulationState.Results:
                startQuestionResults();
                break;
        }
    }

    private void startQuestionQuiz()
    {
        if (questionIndex < quiz.questions.Count)
        {
            Question question = quiz.questions[questionIndex];

            // Read before the show callback so that the tracking delegate uses this question's
            // settings.
            var isMultipleChoice = question.IsMultipleChoice;
            var pois = question.AnswerPOIs;

            POIAssociator[] associators = poiList.SubsetFromPOIs(pois);

            HUD.ValidateChoicesButton.gameObject.SetActive(false);

            // POIs are tracked only after the question view has finished showing.
            HUD.QuestionView.Show(quiz, questionIndex, delegate ()
            {
                POITracker.TrackPOIs(associators, isMultipleChoice, delegate (ModelPOI poi, bool selected)
                {
                    Answer answer = question.AnswerForPOI(poi);
                    // Taps on POIs that are not answers to this question, and any taps while
                    // feedback is shown, change nothing.
                    if (answer != null && !showingFeedback)
                    {
                        if (selected)
                        {
                            currentAnswers.Add(answer);
                            if (isMultipleChoice)
                            {
                                HUD.ValidateChoicesButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                // A single-choice question is validated on its first pick; a
                                // multiple-choice question waits for the validate button.
                                ValidateChoice();
                            }
                        }
                        else
                        {
                            // Deselecting the last remaining pick hides the validate button again.
                            currentAnswers.Remove(answer);

                            if (currentAnswers.Count() == 0)
                            {
                                HUD.ValidateChoicesButton.gameObject.SetActive(false);
                            }
                        }
                    }
                });
            });
        }
    }

    private void startQuestionResults()
    {
        if (questionIndex < quiz.questions.Count)
        {
            var question = quiz.questions[questionIndex];
            var pois = question.AnswerPOIs;

            POIAssociator[] associators = poiList.SubsetFromPOIs(pois);

            // Needs an entry for every question, because the dictionary indexer throws for a
            // missing key, so results expect every question to have been validated.
            List<Answer> answers = userAnswers[question];
            if (question.Correct(answers))
            {
                HUD.QuestionView.Correct();
            }
            else
            {
                HUD.QuestionView.Wrong();
            }

            for (int i = 0; i < associators.Length; i++)
            {
                if (question.AnswerForPOI(associators[i].POI).isRight)
                {
                    associators[i].buttonPrefab = RightPOIPrefab;
                }
                // A wrong pick overrides the default marker. A right POI gets the right marker
                // whether picked or not, a picked wrong POI gets the wrong marker, and unpicked
                // wrong POIs keep their own prefab.
                foreach (Answer a in answers)
                {
                    if (associators[i].POI == a.poi && !a.isRight)
                    {
                        associators[i].buttonPrefab = WrongPOIPrefab;
                    }
                }
            }

            HUD.QuestionView.Show(quiz, questionIndex, delegate ()
            {
                POITracker.TrackPOIs(associators, false, delegate (ModelPOI poi, bool selected)
                {
                    HUD.ShowPOI(poi);
                });
            });

        }
    }
    #endregion

    #region Question switch
    public void PreviousQuestion()
    {
        if (questionIndex > 0)
        {
            questionIndex--;

            startQuestion();

            // An open POI panel is closed so that it does not stay over the new question.
            if (HUD.IsPOIVisible)
            {
                HUD.HidePOI();
            }
        }
    }

    public void NextQuestion()
    {
        if (questionIndex < quiz.questions.Count - 1)
        {
            questionIndex++;
            // Each new question starts with a fresh count of attempts; PreviousQuestion does not
            // reset it.
            tries = 1;

            startQuestion();

            if (HUD.IsPOIVisible)
            {
                HUD.HidePOI();
            }
        }
    }

    public void SameQuestion()
    {
        // The new attempt is counted before the question is shown again.
        tries++;
        startQuestion();
    }
    #endregion

    public bool HasAnswers
    {
        // True once anything could be lost: a stored answer, an unvalidated pick, or a failed
        // attempt that raised tries above 1.
        get { return userAnswers.Count > 0 || currentAnswers.Count > 0 || tries > 1; }
    }

    public void ValidateChoice()
    {
        if (currentAnswers.Count == 0)
            return;

        Question question = quiz.questions[questionIndex];

        // With maxTries 2, a wrong first try (tries 1) shows LastTry, and a wrong second try
        // (tries 2) stores the answers and shows Wrong; TryAgain appears only when maxTries is
        // above 2.
        bool isAnswerCorrect = question.Correct(currentAnswers);
        if (isAnswerCorrect)
        {
            // Only a correct answer or a final wrong answer is stored; a wrong answer with
            // attempts left is dropped.
            userAnswers[question] = currentAnswers;
            HUD.Feedback.Show(AnswerFeedback.Feedback.Correct);
        }
        else if (tries >= maxTries)
        {
            userAnswers[question] = currentAnswers;
            HUD.Feedback.Show(AnswerFeedback.Feedback.Wrong);
        }
        else if (tries == maxTries - 1)
        {
            HUD.Feedback.Show(AnswerFeedback.Feedback.LastTry);
        }
        else
        {
            HUD.Feedback.Show(AnswerFeedback.Feedback.TryAgain);
        }

        // The picked buttons all get the right sprite when the whole answer is correct, and
        // otherwise all get the wrong sprite, including picks that were right.
        foreach (UnityEngine.UI.Button button in POITracker.ButtonsForPOIs(currentAnswers.Select(a => a.poi).ToArray()))
        {
            var buttonImage = button.GetComponent<UnityEngine.UI.Image>();

            if (isAnswerCorrect)
            {
                Sprite correctSprite = RightPOIPrefab.GetComponent<UnityEngine.UI.Image>().sprite;
                buttonImage.sprite = correctSprite;
            }
            else
            {
                Sprite wrongSprite = WrongPOIPrefab.GetComponent<UnityEngine.UI.Image>().sprite;
                buttonImage.sprite = wrongSprite;
            }
        }

        // A new list rather than a cleared one, since userAnswers may now hold this same list for
        // the question.
        currentAnswers = new List<Answer>();

        // Runs after the wait. It hides the feedback and stops tracking, then, once the question
        // view has hidden, repeats the question after a wrong answer with attempts left, or else
        // moves to the next question or finishes on the last one.
        void waitedBeforeChangingQuestion()
        {
            showingFeedback = false;
            HUD.Feedback.Hide();
            POITracker.StopTrackingPOI();
            HUD.ValidateChoicesButton.gameObject.SetActive(false);

            HUD.QuestionView.Hide(delegate ()
            {
                if (!isAnswerCorrect && tries < maxTries)
                {
                    SameQuestion();
                }
                else
                {
                    if (questionIndex < quiz.questions.Count - 1)
                    {
                        NextQuestion();
                    }
                    else
                    {
                        finish();
                    }
                }
            });
        }

        // Set just before the wait, so picks made during feedback are ignored until the local
        // function clears the flag.
        showingFeedback = true;
        WaitFor(1f, waitedBeforeChangingQuestion);
    }

    private void finish()
    {
        HUD.SetQuizFinished();

        POITracker.StopTrackingPOI();

        int score = quiz.Score(userAnswers);
        HUD.BottomView.Show(string.Format("VOUS AVEZ FINI LE QUESTIONNAIRE, VOTRE SCORE EST DE {0}%\nVOUS POUVEZ MAINTENANT VÉRIFIER VOS RÉPONSES", score.ToString()));

        HUD.SetHighlighted(HUD.ResultsButton, true);
    }

    #region other
    void WaitFor(float seconds, OnFinished finished)
    {
        StartCoroutine(Wait(seconds, finished));
    }

    IEnumerator Wait(float seconds, OnFinished finished)
    {
        print("# START WAITING " + Time.time);
        // A realtime wait, so the delay still runs out when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(seconds);
        finished();
    }
    #endregion
}
