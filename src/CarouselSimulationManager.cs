/*
 * Runs a simulation whose models are picked from a ring of selectable objects or stepped through
 * with previous and next buttons. A pick places the model, updates both HUDs and starts the
 * model's quiz. Leaving a model, either by the back button or by switching, first asks for
 * confirmation when the quiz already holds answers. Going back to the ring clears the selection
 * and fades out the placed model before the ring is spawned again.
 */
using System.Linq;
using UnityEngine;

public class CarouselSimulationManager : SimulationManager
{
    public GameObject Selector;
    public AlertComponent ConfirmPopup;
    public CarouselHUDManager carouselHUD;

    /// <summary>
    /// Index into simulation.models, or NoSelectedIndex while the ring is shown.
    /// </summary>
    private int selectedIndex;
    private const int NoSelectedIndex = -1;

    private Model currentModel
    {
        get
        {
            if (selectedIndex == NoSelectedIndex) return null;
            return simulation.models[selectedIndex];
        }
    }

    public override void BeginSimulation(Simulation simulation)
    {
        Debug.Log("###CarouselSimulationMgr");
        base.BeginSimulation(simulation);

        if (carouselHUD)
        {
            carouselHUD.simulation = simulation;
            // Each animation request sets the animator trigger named by its transitionName on the
            // model currently placed.
            carouselHUD.OnAnimation = animation => Instanciator.currentGameObject.GetComponent<Animator>().SetTrigger(animation.transitionName);
        }

        SetSelectionMode();
    }

    public void BackButtonClicked()
    {
        confirmLeaving(SetSelectionMode);
    }

    public void PreviousButtonClicked()
    {
        // Previous returns a model, which is turned back into an index so ChangeModel can compare
        // it with the current selection.
        ChangeModel(simulation.models.IndexOf(simulation.Previous(currentModel)));
    }

    public void NextButtonClicked()
    {
        ChangeModel(simulation.models.IndexOf(simulation.Next(currentModel)));
    }

    /// <summary>
    /// Moving to another model drops the quiz's answers, as going back to the ring does.
    /// </summary>
    public void ChangeModel(int index)
    {
        if (index == selectedIndex)
            return;

        confirmLeaving(delegate
        {
            quizManager.Stop();
            SelectAt(index);
        });
    }

    /// <summary>
    /// Runs leave at once when the quiz has nothing to lose, otherwise only after the popup is
    /// confirmed.
    /// </summary>
    private void confirmLeaving(AlertComponent.OnConfirm leave)
    {
        if (quizManager.HasAnswers)
        {
            ConfirmPopup.Open("Attention en quittant, vous allez perdre vos résultats", leave);
        }
        else
        {
            leave();
        }
    }

    public void SetSelectionMode()
    {
        // Acts only when a model is selected; on the first call selectedIndex still holds its
        // default 0, so it proceeds.
        if (currentModel == null)
        {
            return;
        }

        if (Selector == null)
        {
            Debug.LogError("Selector not defined");
            return;
        }

        simulationHUD.SetSelectionMode();

        quizManager.Stop();

        selectedIndex = NoSelectedIndex;

        // The ring is spawned after the placed model's fade-out ends, or at once when no model is
        // placed.
        if (Instanciator.currentGameObject != null)
        {
            Instanciator.RemoveObject(instantiateCircularSelector);
        }
        else
        {
            instantiateCircularSelector();
        }
    }

    private void instantiateCircularSelector()
    {
        var selector = Instantiate(Selector);
        selector.transform.parent = ARScene.transform;
        selector.transform.localPosition = Vector3.zero;

        CircularSelector cs = selector.GetComponent<CircularSelector>();
        cs.gameObjects = simulation.gameObjects;
        cs.titles = simulation.models.Select(model => model.title.ToUpper()).ToArray();

        // Scale model is an animation too
        ScaleInterpolator scaler = selector.GetComponent<ScaleInterpolator>();
        scaler.ConfigureToScaleIn(1);
        scaler.Scale();

        // A tap on the ring selects that model, then scales the ring out and destroys it when the
        // scale-out finishes.
        cs.SelectionCallback = delegate (int index)
          {
              SelectAt(index);

              scaler.ConfigureToScaleOut(1);
              scaler.Scale(delegate
              {
                  Destroy(selector);
              });
          };
    }

    public void SelectAt(int i)
    {
        // Picking the index that is already selected does nothing, so the model is not placed a
        // second time.
        if (i == selectedIndex)
            return;

        selectedIndex = i;

        Model model = simulation.models[i];
        if (model == null)
            return;

        GameObject go = Instanciator.placeModel(model);

        simulationHUD.SelectModel(model);

        if (carouselHUD)
            carouselHUD.selectModel(model);

        // Configure quiz
        if (model.quiz != null)
        {
            quizManager.initializeQuiz(model.quiz, go);
        }
    }
}
