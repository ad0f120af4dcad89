/*
 * Arranges copies of the given prefabs on a circle and turns a short tap or mouse click on one of
 * them into a SelectionCallback with its index. Each copy sits under its own parent, together with
 * an optional title label. Each copy is also put on the CircularSelector layer, has its Rotator
 * turned off and gets the menu animator trigger. Touch input is read while exactly one finger is
 * down, and the mouse is used only on devices without touch support.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CircularSelector : MonoBehaviour
{
    public delegate void OnSelect(int index);

    const string selectorLayer = "CircularSelector";

    public float radius = 10f;
    public GameObject[] gameObjects;
    public string[] titles;
    public float objectsScale = 0.5f;
    public GameObject labelPrefab;

    private Vector2 hitStartPos;
    private float hitCancelDistance = 20;

    private float hitStartTime;

    private float hitCancelDuration = 1f;

    public OnSelect SelectionCallback;

    private List<GameObject> instances;

    void Start()
    {
        instances = new List<GameObject>();

        float cnt = gameObjects.Length;

        for (int i = 0; i < cnt; i++)
        {
            // The parent carries the position and the collider, so the label moves with the model
            // and a hit on the parent maps to the copy's index.
            GameObject instanceParent = new GameObject();
            instanceParent.transform.SetParent(transform, false);

            GameObject instance = Instantiate(gameObjects[i]) as GameObject;
            instance.transform.SetParent(instanceParent.transform, false);
            // Multiplies the prefab's own scale rather than replacing it, so models of different
            // sizes keep their proportions.
            instance.transform.localScale *= objectsScale;
            instance.layer = LayerMask.NameToLayer(selectorLayer);

            // A copy past the end of titles, or any copy when no label prefab is set, gets no
            // label.
            if (i < titles.Length && labelPrefab)
            {
                GameObject label = Instantiate(labelPrefab) as GameObject;
                label.transform.SetParent(instanceParent.transform, false);
                label.GetComponentInChildren<Text>().text = titles[i];
            }

            // Deactivate model rotations
            var rotator = instance.GetComponentInChildren<Rotator>();
            if (rotator)
            {
                rotator.enabled = false;
            }

            var childAnim = instance.GetComponent<Animator>();
            if (childAnim)
            {
                // Only an Animator on the copy's root receives the trigger; animators deeper in
                // the copy are not searched.
                childAnim.SetTrigger("menu");
            }

            float angle = i * Mathf.PI * 2 / cnt;
            Vector3 pos = new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
            instanceParent.transform.localPosition = pos;
            instances.Add(instanceParent);

            var collider = instanceParent.AddComponent(typeof(SphereCollider)) as SphereCollider;
            // A quarter of the arc between neighbours; with radius 10 and 5 objects the arc is
            // about 12.6 and r is about 3.1. The parent is unscaled, so unlike the copy's scale
            // this radius is not divided by objectsScale.
            var r = (2 * Mathf.PI * radius / cnt) / 2 / 2;
            collider.radius = r;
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
                    startTouch(touch.position);
                    break;

                case TouchPhase.Ended:
                    endTouch(touch.position);
                    break;
            }
        }
        else
        {
            // The mouse is read only on devices without touch support, so a touch device never
            // mixes the two inputs.
            if (!Input.touchSupported)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    startTouch(Input.mousePosition);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    endTouch(Input.mousePosition);
                }
            }
        }
    }

    private void startTouch(Vector2 position)
    {
        hitStartPos = position;
        hitStartTime = Time.time;
    }

    private void endTouch(Vector2 position)
    {
        // A tap must end within 1 s of starting and less than 20 pixels from its start point;
        // anything longer or farther is treated as a drag and selects nothing.
        if (Time.time - hitStartTime < hitCancelDuration && Vector2.Distance(hitStartPos, position) < hitCancelDistance)
        {
            RaycastHit hit;

            if (Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit))
            {
                GameObject selected = hit.collider.gameObject;

                // Only a hit on one of the parent colliders counts; a hit on any other collider
                // gives -1.
                int index = instances.IndexOf(selected);
                if (index >= 0)
                {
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
    }
}
