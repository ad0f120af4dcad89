/*
 * Runs the main HUD as a two-level state machine. HUDState picks the scan, model-selection or
 * simulation screen; inside the simulation, SimulationState picks which of the explore, quiz and
 * results buttons is selected and interactive. Each setter writes its field and then calls
 * RefreshUI, which rebuilds the HUD from state, simulationState, exploringResults and model.
 * exploringResults lasts across explore/results switches, so after a quiz the explore screen
 * offers results instead of the quiz. Only the scan and selection screens clear it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour {

    public GameObject scanUI;
    public GameObject mainUI;
    public GameObject selectionUI;

    public Text SimulationTitle;
    
    public POIDisplay PoiDisplay;

    public Button ExploreButton;
    public Button QuizButton;
    public Button ResultsButton;

    public QuestionUI QuestionView;
    public AnswerFeedback Feedback;

    public Button ValidateChoicesButton;
    public BottomPopupUI BottomView;
    
    private HUDState state;
    private SimulationState simulationState;
    /// <summary>
    /// Set once results are shown or the quiz is finished; in Explore it enables Results instead of
    /// Quiz.
    /// </summary>
    private bool exploringResults;

    public bool IsPOIVisible
    {
        get { return PoiDisplay.IsVisible; }
    }

    public SimulationState SimulationState
    {
        get { return simulationState; }
    }

    /// <summary>
    /// Set by SelectModel; its title becomes the simulation title.
    /// </summary>
    [HideInInspector] private Model model;
    

    public void SetScanMode()
    {
        state = HUDState.Scan;
        RefreshUI();
    }

    public void SetSelectionMode()
    {
        state = HUDState.ModelSelection;
        RefreshUI();
    }

    public void SelectModel(Model model){
        this.model = model;
        state = HUDState.Simulation;

        // A model without a quiz goes to NoQuiz, which hides all three mode buttons; otherwise it
        // starts Idle.
        if (this.model.quiz == null)
            simulationState = SimulationState.NoQuiz;
        else
            simulationState = SimulationState.Idle;

        RefreshUI();
    }

    public void RefreshUI(){
        // All three are reactivated first, so only the NoQuiz branch below leaves them hidden.
        ExploreButton.gameObject.SetActive(true);
        QuizButton.gameObject.SetActive(true);
        ResultsButton.gameObject.SetActive(true);

        switch (state)
        {
            case HUDState.Scan:
            {
                SimulationTitle.text = "Scannez le marqueur pour commencer";
                HidePOI();
                // Assumes PoiDisplay has a videoController; it is not null-checked.
                PoiDisplay.videoController.StopVideo();
                scanUI.SetActive(true);
                mainUI.SetActive(false);
                if (selectionUI)
                    selectionUI.SetActive(false);
                exploringResults = false;
                break;
            }
            case HUDState.ModelSelection:
                HidePOI();
                PoiDisplay.videoController.StopVideo();
                // Selection hides the question view without animation, unlike Explore's Hide.
                QuestionView.HideInstantly();
                scanUI.SetActive(false);
                mainUI.SetActive(false);
                if (selectionUI)
                    selectionUI.SetActive(true);
                exploringResults = false;
                break;
            case HUDState.Simulation:
            {
                scanUI.SetActive(false);
                mainUI.SetActive(true);

                if (selectionUI)
                    selectionUI.SetActive(false);

                if(model != null)
                    SimulationTitle.text = model.title;

                // An open POI panel is closed on every simulation refresh, including a switch
                // between explore and results.
                PoiDisplay.Hide();

                switch (simulationState)
                {
                    case SimulationState.Idle:
                        // Idle: only Explore is interactive, and the bottom popup shows its
                        // prompt.
                        BottomView.Show("VOUS POUVEZ DÈS MAINTENANT DÉCOUVRIR ET EXPLORER CET OBJET");
                        ExploreButton.enabled = true;
                        QuizButton.enabled = false;
                        ResultsButton.enabled = false;
                        break;
                    case SimulationState.Explore:
                        ExploreButton.GetComponent<ButtonSelector>().Select();
                        BottomView.Hide();
                        // Passing false stops the animated cursor on the button now being
                        // selected.
                        SetHighlighted(ExploreButton, false);
                        QuestionView.Hide();
                        // Explore and Results move the panel's top edge down by different margins
                        // (110 and 230); Quiz keeps whichever margin was set last.
                        PoiDisplay.SetTopMargin(110);
                        ExploreButton.enabled = true;
                        // Before results are reached, Quiz is enabled and Results disabled; once
                        // exploringResults is set, the two swap.
                        QuizButton.enabled = !exploringResults;
                        ResultsButton.enabled = exploringResults;
                        break;
                    case SimulationState.Quiz:
                        QuizButton.GetComponent<ButtonSelector>().Select();
                        BottomView.Hide();
                        SetHighlighted(QuizButton, false);
                        // Tells the question view whether it is showing results or asking
                        // questions.
                        QuestionView.IsResults = false;
                        ExploreButton.enabled = true;
                        QuizButton.enabled = true;
                        ResultsButton.enabled = false;
                        break;
                    case SimulationState.Results:
                        // Setting the flag here keeps Results reachable when later refreshes
                        // return to Explore.
                        exploringResults = true;
                        ResultsButton.GetComponent<ButtonSelector>().Select();
                        BottomView.Hide();
                        SetHighlighted(ResultsButton, false);
                        QuestionView.IsResults = true;
                        PoiDisplay.SetTopMargin(230);
                        ExploreButton.enabled = true;
                        QuizButton.enabled = false;
                        ResultsButton.enabled = true;
                        break;
                    case SimulationState.NoQuiz:
                        ExploreButton.gameObject.SetActive(false);
                        QuizButton.gameObject.SetActive(false);
                        ResultsButton.gameObject.SetActive(false);
                        break;
                }


                break;
            }
        }

    }

    /// <summary>
    /// A finished quiz is kept as viewed results are: quiz disabled and results enabled until scan
    /// or selection mode is entered.
    /// </summary>
    public void SetQuizFinished()
    {
        // Unlike ChangeSimulationState, this does not call RefreshUI, so only these two buttons
        // change until the next refresh.
        exploringResults = true;
        QuizButton.enabled = false;
        ResultsButton.enabled = true;
    }

    public void ShowPOI(ModelPOI poi)
    {
        PoiDisplay.Show(poi);
    }

    public void HidePOI()
    {
        PoiDisplay.Hide();
    }

    void Start()
    {
        
    }


    //----------------------------HUD----------------------
    public void SetHighlighted(Button button, bool highlighted)
    {
        // Buttons without a HightLightCursor are left unchanged.
        HightLightCursor cursor = button.GetComponent<HightLightCursor>();
        if (cursor)
            cursor.SetHighlighted(highlighted);
    }
    //-----------------------------------------------------


    public void ChangeSimulationState(SimulationState state)
    {
        // There is no comparison with the current state, so setting the same state runs RefreshUI
        // again.
        simulationState = state;
        RefreshUI();
    }
}
