/*
 * Starts a simulation when its Vuforia image target is detected or tracked, or when
 * StartSimulation is called. Start registers this component as the target's trackable event
 * handler. Both paths do nothing once the manager is already simulating, so a target lost and
 * found again does not restart it.
 */
using UnityEngine;
using Vuforia;

public class SimulationLauncher : MonoBehaviour, ITrackableEventHandler
{
    public Simulation Simulation;
    public SimulationManager Simulator;

    private ImageTargetBehaviour imageTarget;

    void Start()
    {

        // Without a simulation the handler is never registered, so target tracking never starts
        // anything.
        if (Simulation == null)
        {
            Debug.LogError("No simulation is attached");
            return;
        }

        imageTarget = GetComponent<ImageTargetBehaviour>();

        if (imageTarget == null)
        {
            Debug.LogError("Simulation launcher MUST be attached on the same object as an ImageTargetBehaviour");
            return;
        }

        imageTarget.RegisterTrackableEventHandler(this);
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        Debug.Log("[JWST-Debug] Trackable state : " + newStatus);
        if (Simulator.IsSimulating)
            return;

        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            Simulator.BeginSimulation(Simulation);
        }
    }

    public void StartSimulation()
    {
        if (Simulator.IsSimulating)
            return;

        Simulator.BeginSimulation(Simulation);

        Debug.Log("[JWST-Debug] Starting simulation " + Simulation.Title);
    }
}
