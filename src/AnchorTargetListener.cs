/*
 * Turns a Vuforia image target's detection into a screen-space input event. After Start registers
 * it as the target's handler, each state change to DETECTED or TRACKED projects the target's world
 * position through the main camera and invokes onInputReceivedEvent with that screen point.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.Events;

public class AnchorTargetListener : MonoBehaviour, ITrackableEventHandler
{
    public ImageTargetBehaviour imageTarget;
    public AnchorInputListenerBehaviour.InputReceivedEvent onInputReceivedEvent;
    public SimulationManager Simulator;

    // Start is called before the first frame update
    void Start()
    {
        if(imageTarget != null)
        {
            imageTarget.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // While the simulator reports IsSimulating, tracking changes raise no event.
        if(Simulator != null && Simulator.IsSimulating) return;
        
        if(newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
        {
            if(this.onInputReceivedEvent != null)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(this.imageTarget.transform.position);
                Debug.Log("[JWST-Debug] hit test location: " + screenPos);
                this.onInputReceivedEvent .Invoke(screenPos);
            }
        }
    }
}
