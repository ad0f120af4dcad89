using UnityEngine;

public class FaceToCam : MonoBehaviour
{
    public Camera relativeToCamera;

    SpriteRenderer sprite;

    // Start is called before the first frame update
    void Start()
    {
        if (relativeToCamera == null)
        {
            relativeToCamera = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the camera's orientation instead of aiming at its position, so facing objects
        // stay parallel to the screen.
        transform.LookAt(transform.position + relativeToCamera.transform.rotation * Vector3.forward, relativeToCamera.transform.rotation * Vector3.up);
    }
}
