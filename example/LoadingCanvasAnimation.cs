using UnityEngine;

/// <summary>
/// Plays the part of the loading canvas's animator controller, an asset of the scene: the canvas
/// is shown while the Animator's "Visible" bool is set, and hidden otherwise.
/// </summary>
public class LoadingCanvasAnimation : MonoBehaviour
{
    void Update()
    {
        GetComponent<Canvas>().enabled = GetComponent<Animator>().GetBool("Visible");
    }
}
