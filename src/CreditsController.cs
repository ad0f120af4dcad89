/*
 * Switches between two AR scenes. The active scene's name is matched against two known names, and
 * ChangeScene asks the shared SceneLoader to load the other scene with an animated transition. In
 * any other scene ChangeScene does nothing. Show and Hide only toggle this object's active state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsController : MonoBehaviour {

    private const string groundPlaneScene = "FinalScene";
    private const string imageTargetScene = "FinalScene-ITOnly";

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private enum Scene
    {
        GroundPlane,
        ImageTarget,
        Unknown
    };

    private Scene currentScene()
    {
        string name = SceneManager.GetActiveScene().name;
        // The match is on the exact scene name, so a renamed scene falls through to Unknown.
        if (name == groundPlaneScene)
            return Scene.GroundPlane;
        else if (name == imageTargetScene)
            return Scene.ImageTarget;
        else
            return Scene.Unknown;
    }

    public void ChangeScene()
    {
        switch (currentScene())
        {
            case Scene.GroundPlane:
                SceneLoader.loader.LoadSceneAnimated(imageTargetScene);
                break;

            case Scene.ImageTarget:
                SceneLoader.loader.LoadSceneAnimated(groundPlaneScene);
                break;

            default:
                break;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
