/*
 * Runs a simulation that shows a single model. It places the first model, shows it in the HUD and
 * starts its quiz if it has one. An empty model list logs an error and places nothing.
 */
using UnityEngine;

public class OneModelSimulationManager : SimulationManager
{
    public override void BeginSimulation(Simulation simulation)
    {
        base.BeginSimulation(simulation);

        if (this.simulation.models.Count == 0)
        {
            Debug.LogError("No model in the simulation " + this.simulation.Title);
            return;
        }

        // Load first model
        Model model = this.simulation.models[0];
        GameObject go = Instanciator.placeModel(model);

        simulationHUD.SelectModel(model);

        // Configure quiz
        if (model.quiz != null)
        {
            quizManager.initializeQuiz(model.quiz, go);
        }
    }
}
