/*
 * Registers in Awake to wait for Vuforia to initialise, then creates and starts the positional
 * device tracker; a null tracker is only logged.
 */
using UnityEngine;
using Vuforia;

public class VuforiaInitializer : MonoBehaviour
{
    public FusionProviderType type = FusionProviderType.VUFORIA_VISION_ONLY | FusionProviderType.VUFORIA_SENSOR_FUSION | FusionProviderType.PLATFORM_SENSOR_FUSION;

    void Awake()
    {
        VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaInitialized);
    }

    void OnVuforiaInitialized()
    {
        var tracker = TrackerManager.Instance.InitTracker<PositionalDeviceTracker>();
        if(tracker != null)
        {
            tracker.Start();
        }
        else
        {
            Debug.Log("Using editor. Tracking not supported.");
        }
    }
}
