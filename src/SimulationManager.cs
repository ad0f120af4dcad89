/*
 * Base for the simulation managers: holds the scene references that subclasses use, records the
 * running simulation and shows the AR scene when one begins. IsSimulating is true from the first
 * BeginSimulation onward. Stopping reloads the active scene through SceneLoader rather than
 * clearing this state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimulationManager : MonoBehaviour
{
    [HideInInspector]
    public Simulation simulation;

    public ModelInstanciator Instanciator;
    public HUDManager simulationHUD;
    public POITracker POITracker;
    public QuizManager quizManager;
    public GameObject ARScene;

    public bool IsSimulating
    {
        get
        {
            return simulation != null;
        }
    }

    // Use this for initialization
    protected void Start()
    {
        if (simulationHUD)
        {
            simulationHUD.SetScanMode();
        }

        if (quizManager == null)
        {
            Debug.LogError("A quiz manager should be set");
        }
    }

    public virtual void BeginSimulation(Simulation simulation)
    {
        this.simulation = simulation;

        ARScene.SetActive(true);
    }

    public void StopSimulation()
    {
        Scene scene = SceneManager.GetActiveScene();
        Debug.Log("[JWST-Debug] Restarting scene");
        SceneLoader.loader.LoadSceneAnimated(scene.name);
    }
}
