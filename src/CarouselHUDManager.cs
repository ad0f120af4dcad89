/*
 * Drives a carousel-style HUD for a Simulation and its selected Model. RefreshUI sets the titles,
 * shows the previous and next buttons only when the model has a neighbour, updates the pager, and
 * rebuilds one button per model animation. selectModel stores the model and then refreshes. A null
 * simulation makes RefreshUI fall back to RestartUI, which hides the navigation and clears the
 * animation buttons. The simulation field is set from outside and has to be assigned before
 * RefreshUI shows anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarouselHUDManager: MonoBehaviour {

    public Text SimulationTitle;
    public Text SelectedModelTitle;
    public Button PreviousButton;
    public Button NextButton;
    public Button RestartButton;
    public UIPager Pager;

    public GameObject AnimationButtonsContainer;
    public GameObject AnimationButtonPrefab;

    /// <summary>
    /// Signature for handlers that receive the animation whose button was pressed.
    /// </summary>
    public delegate void AnimationClick(ModelAnimation animation);

    public POIDisplay PoiDisplay;

    public Button ExploreButton;
    public Button QuizButton;
    public Button ResultsButton;

    /// <summary>
    /// The null check happens only while buttons are being built, so setting this after a refresh
    /// does not add listeners to existing buttons.
    /// </summary>
    public AnimationClick OnAnimation;

    public bool IsPOIVisible
    {
        get { return PoiDisplay.IsVisible; }
    }

    [HideInInspector] public Simulation simulation;
    private Model selectedModel;
    /// <summary>
    /// Starts empty, so the first destroy loop in RestartUI or RefreshUI does nothing.
    /// </summary>
    private GameObject[] animationButtons = new GameObject[0];

   public void Show()
    {
        gameObject.SetActive(true);
    }

    public void selectModel(Model model){
        selectedModel = model;
        RefreshUI();
    }

    public void RestartUI()
    {
        if(SimulationTitle)
            SimulationTitle.text = "Scannez le marqueur pour commencer";

        if(SelectedModelTitle)
            SelectedModelTitle.text = "";

        if (PreviousButton != null)
            PreviousButton.gameObject.SetActive(false);

        if (NextButton != null)
            NextButton.gameObject.SetActive(false);

        if (RestartButton)
            RestartButton.gameObject.SetActive(false);

        if (Pager)
            Pager.gameObject.SetActive(false);

        foreach (GameObject button in animationButtons)
            Destroy(button);

        HidePOI();
        // Unlike the fields above, PoiDisplay and its videoController are not null-checked here.
        PoiDisplay.videoController.StopVideo();
    }

    public void RefreshUI(){
        if (simulation == null)
        {
            RestartUI();
            return;
        }
        // A model chosen earlier is kept across refreshes; the simulation's default is used only
        // when none is chosen.
        if(selectedModel == null)
            selectedModel = simulation.DefaultModel;

        if(SimulationTitle)
            SimulationTitle.text = simulation.title.ToUpper();

        if(SelectedModelTitle)
            SelectedModelTitle.text = selectedModel.title.ToUpper();

        // Previous and Next return null at the ends of the list, so on the first model the
        // previous button is hidden.
        if (PreviousButton)
            PreviousButton.gameObject.SetActive(simulation.Previous(selectedModel) != null);

        if (NextButton)
            NextButton.gameObject.SetActive(simulation.Next(selectedModel) != null);

        if (RestartButton)
            RestartButton.gameObject.SetActive(true);

	    if (Pager)
	    {
		    Pager.gameObject.SetActive(true);
		    Pager.PageCount = simulation.models.Count;
		    // IndexOf gives -1 when the selected model is not in simulation.models.
		    Pager.SelectedPage = simulation.models.IndexOf(selectedModel);
            Pager.Refresh();
        }

	    if (AnimationButtonPrefab != null && AnimationButtonsContainer != null)
	    {
            int i = 0;

            // The old buttons are destroyed before rebuilding, so repeated refreshes do not pile
            // up buttons.
            foreach (GameObject button in animationButtons)
                Destroy(button);

            animationButtons = new GameObject[selectedModel.animations.Count];

            foreach (var animation in selectedModel.animations)
            {
                GameObject buttonInstance = Instantiate(AnimationButtonPrefab);
                // Passing false keeps the prefab's local layout under the container instead of
                // preserving its world placement.
                buttonInstance.transform.SetParent(AnimationButtonsContainer.transform, false);

                Vector2 sizeDelta = buttonInstance.GetComponent<RectTransform>() ? buttonInstance.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
                // Vector2 multiplication is per component, so buttons stack upward by their own
                // height. A 200×60 button at i=2 gets an offset of (0,120). Without a
                // RectTransform, every button sits at the origin.
                Vector2 offset = Vector2.zero + Vector2.up * sizeDelta * i;
                buttonInstance.transform.localPosition = offset;

                animationButtons[i] = buttonInstance;

                Button button = buttonInstance.GetComponent<Button>();
                if (button != null)
                {
                    // Assumes a Text component somewhere under the button.
                    button.GetComponentInChildren<Text>().text = animation.title.ToUpper();
                    if (OnAnimation != null)
                        button.onClick.AddListener(() => OnAnimation(animation));
                }

                i++;
            }
        }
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
        // Disabling the Button component makes it non-interactive while it stays visible.
        if (ResultsButton)
            ResultsButton.enabled = false;
    }

    void Update()
    {
    }
}
