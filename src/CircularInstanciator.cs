/*
 * Lays out copies of the given prefabs evenly on a circle and reports which copy a short
 * one-finger tap hits. Each copy gets a sphere collider so that a raycast from the tap can find
 * it. The position of the hit copy in the instance list is the index passed to SelectionCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CircularInstanciator : MonoBehaviour
{
    public delegate void OnSelect(int index);

    public float radius = 10f;
    public GameObject[] gameObjects;
    public float objectsScale = 0.5f;

    private Vector2 hitStartPos;
    private float hitCancelDistance = 1;

    private float hitStartTime;

    private float hitCancelDuration = 0.2f;

    public OnSelect SelectionCallback;

    private List<GameObject> instances;

    void Start()
    {
        instances = new List<GameObject>();

        // Kept as a float so that the angle division below is not integer division.
        float cnt = gameObjects.Length;

        for (int i = 0; i < cnt; i++)
        {
            GameObject instance = Instantiate(gameObjects[i]) as GameObject;
            instance.transform.SetParent(transform, false);

            // Angles step through a full turn divided by the count; with 4 objects they are 0, 90,
            // 180 and 270 degrees.
            float angle = i * Mathf.PI * 2 / cnt;
            Vector3 pos = new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
            instance.transform.localPosition = pos;
            instance.transform.localScale = new Vector3(objectsScale, objectsScale, objectsScale);
            instances.Add(instance);

            var collider = instance.AddComponent(typeof(SphereCollider)) as SphereCollider;
            // A quarter of the arc between neighbours: with radius 10 and 4 objects the arc is
            // about 15.7, so r is about 3.9 and neighbouring spheres stay apart.
            var r = (2 * Mathf.PI * radius / cnt) / 2 / 2;
            // The collider sits on the scaled copy, so its radius is divided by objectsScale; with
            // scale 0.5 a local radius of 7.85 gives 3.93 in the parent's space.
            collider.radius = r / objectsScale;
        }
    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    hitStartPos = touch.position;
                    hitStartTime = Time.time;
                    break;

                case TouchPhase.Ended:
                    // Only a tap counts, meaning a touch released within 0.2 s and less than 1
                    // pixel from where it began; longer or moving touches select nothing.
                    if (Time.time - hitStartTime < hitCancelDuration && Vector2.Distance(hitStartPos, touch.position) < hitCancelDistance)
                    {
                        RaycastHit hit;

                        if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit))
                        {
                            GameObject selected = hit.collider.gameObject;

                            // Only the copy's own collider is in the list, so a hit on any other
                            // collider gives -1 and is ignored.
                            int index = instances.IndexOf(selected);
                            if (index >= 0)
                            {
                                Debug.Log("Tapped index " + index);
                                if (SelectionCallback != null)
                                {
                                    SelectionCallback(index);
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Nothing tapped");
                        }
                    }

                    break;
            }
        }
    }
}
