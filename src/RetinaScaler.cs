using UnityEngine;
using UnityEngine.UI;

public class RetinaScaler : MonoBehaviour
{
    private CanvasScaler scaler = null;

    void Start()
    {
        scaler = GetComponent<CanvasScaler>();
        // Matching the reference resolution to the screen keeps the canvas scale at 1.
        scaler.referenceResolution = new Vector2(Screen.width, Screen.height);//Re-Assured in Update each frame just in case aspect ratio changes in device
    }

    void Update()
    {
        scaler.referenceResolution = new Vector2(Screen.width, Screen.height);
    }
}
