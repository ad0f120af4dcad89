using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

/// <summary>
/// Loads the ground-plane scene, runs a second of frames, has the camera find the image target and
/// runs a few seconds more.
/// </summary>
public static class Program
{
    public static int Main()
    {
        AppScene.Register();
        SceneManager.LoadScene(AppScene.GroundPlaneScene);
        Host.Run(1);
        Debug.Log("[Exemple] HUD : " + AppScene.Current.hud.SimulationTitle.text);

        AppScene.Current.imageTarget.SetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(3);
        Debug.Log("[Exemple] Simulation en cours : " + AppScene.Current.manager.simulation.Title);
        return 0;
    }
}
