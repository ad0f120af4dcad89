/*
 * Puts a screen-space button over each tracked point of interest and keeps it positioned over that
 * point every frame. TrackPOIs must run first: it replaces the associator array and builds one
 * button per associator, keyed by its ModelPOI, all parented to this object. Update then projects
 * each associated object onto the screen, shows or hides its button, moves it, and dims hideable
 * ones when a physics ray from the camera hits something on the way. Clicks toggle a
 * ButtonSelector state, can clear the other selections, and report through an OnSelectPOI
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Vuforia;

public class POITracker : MonoBehaviour
{
    /// <summary>
    /// Added to every button's screen position, together with the associator's own offset.
    /// </summary>
    public Vector2 ButtonOffset = Vector2.zero;

    public GameObject POIButtonPrefab;

    public bool IsTracking { get; private set; }

    /// <summary>
    /// Replaced together by TrackPOIs and StopTrackingPOI; Update walks associators and looks up
    /// each POI's button in poiButtons.
    /// </summary>
    private POIAssociator[] associators = new POIAssociator[] {};
    private Dictionary<ModelPOI, Button> poiButtons = new Dictionary<ModelPOI, Button>();

    /// <summary>
    /// selected is true when the clicked button has just become Selected and false when it was
    /// deselected.
    /// </summary>
    public delegate void OnSelectPOI(ModelPOI poi, bool selected);

    public void TrackPOIs(POIAssociator[] POIs, bool allowMultiselection = false, OnSelectPOI selectPOI = null)
    {
        // Without a default prefab nothing changes: the old buttons, associators and IsTracking
        // all stay as they were.
        if (POIButtonPrefab == null)
            return;

        // Buttons from an earlier call are destroyed before the collections are replaced.
        foreach (Button b in poiButtons.Values)
            Destroy(b.gameObject);

        associators = POIs;
        poiButtons = new Dictionary<ModelPOI, Button>();
        for (int i = 0; i < associators.Length; i++)
        {
            // An associator's own prefab wins over the shared default.
            GameObject buttonPrefab = associators[i].buttonPrefab;
            if (buttonPrefab == null)
                buttonPrefab = POIButtonPrefab;

            GameObject poiButton = Instantiate(buttonPrefab) as GameObject;
            // With worldPositionStays false the prefab's local layout is kept; the button starts
            // inactive until Update decides whether it is visible.
            poiButton.transform.SetParent(transform, false);
            poiButton.SetActive(false);

            Button button = poiButton.GetComponent<Button>();
            if (button != null)
            {
                // Copied into a local so each click listener keeps its own POI rather than reading
                // associators[i] with a changed i later.
                ModelPOI poi = associators[i].POI;
                poiButtons[poi] = button;
                button.onClick.AddListener(() =>
                    {
                        // The state is read before the others are cleared, so a click on the
                        // selected button deselects it instead of selecting it again.
                        ButtonSelector buttonSelector = poiButton.GetComponent<ButtonSelector>();
                        bool wasSelected = buttonSelector && buttonSelector.State == SelectionState.Selected;
                        // Without multiselection every button is cleared first, so at most one
                        // stays selected.
                        if (!allowMultiselection)
                            DeselectAll();

                        if (buttonSelector)
                        {
                            if (wasSelected)
                                buttonSelector.State = SelectionState.UnSelected;
                            else
                                buttonSelector.State = SelectionState.Selected;

                            // The callback only fires for buttons that have a ButtonSelector.
                            if (selectPOI != null)
                                selectPOI(poi, buttonSelector.State == SelectionState.Selected);
                        }
                    });
            }

            // The button is still inactive here, so inactive children are searched too.
            Text text = poiButton.GetComponentInChildren<Text>(true);
            if (text)
            {
                text.text = associators[i].Label;
            }
        }

        IsTracking = true;
    }

    public void DeselectAll()
    {
        // Only resets the states; no OnSelectPOI callback is raised.
        foreach (Button button in poiButtons.Values)
        {
            ButtonSelector buttonSelector = button.gameObject.GetComponent<ButtonSelector>();
            if (buttonSelector)
            {
                buttonSelector.State = SelectionState.UnSelected;
            }
        }
    }

    public void StopTrackingPOI()
    {
        foreach (Button b in poiButtons.Values)
            Destroy(b.gameObject);

        associators = new POIAssociator[]{};
        poiButtons = new Dictionary<ModelPOI, Button>();

        IsTracking = false;
    }

    /// <summary>
    /// POIs without a button are skipped, so the result can be shorter than pois and keeps its
    /// order.
    /// </summary>
    public Button[] ButtonsForPOIs(ModelPOI[] pois)
    {
        List<Button> buttons = new List<Button>();
        foreach (ModelPOI poi in pois)
        {
            if (poiButtons.ContainsKey(poi))
                buttons.Add(poiButtons[poi]);
        }
        return buttons.ToArray();
    }

    void Start()
    {
        IsTracking = false;
    }
	
    void Update()
    {
        Camera c = Camera.main;

        for (int i = 0; i < associators.Length; i++)
        {
            POIAssociator associator = associators[i];
            // The lookup expects every associator's POI to have a button in poiButtons.
            Button poiButton = poiButtons[associator.POI];
            GameObject objectPOI = associator.GameObject;

            // z is the distance in front of the camera; points behind it get a negative z, and the
            // button is hidden, as it is for an inactive point.
            Vector3 screenPos = c.WorldToScreenPoint(objectPOI.transform.position);
            bool isVisible = (screenPos.z > 0 && objectPOI.activeSelf);
            poiButton.gameObject.SetActive(isVisible);
            // The position is updated whenever the object is active, even while the button is
            // hidden behind the camera.
            if (objectPOI.activeSelf)
            {
                // The z depth is dropped; screen pixels become the local position, e.g. screen
                // (400, 300), ButtonOffset (0, 20) and offset (10, 0) give (410, 320).
                Vector2 p = screenPos;
                poiButton.GetComponent<RectTransform>().localPosition = p + ButtonOffset + associator.offset;

                if (associators[i].hideable)
                {
                    float distance = Vector3.Distance(c.transform.position, objectPOI.transform.position);
                    // The ray stops at the object's distance, so any collider in between, or one
                    // on the object itself, dims the button.
                    if (Physics.Raycast(c.transform.position, objectPOI.transform.position - c.transform.position, distance))
                    {
                        // A white tint at alpha 0.3 is applied to the button graphic and its label
                        // alike.
                        Color halfTransparency = new Color(1, 1, 1, 0.3f);
                        poiButton.targetGraphic.color = halfTransparency;
                        Text text = poiButton.GetComponentInChildren<Text>();
                        if (text)
                            text.color = halfTransparency;
                    }
                    else
                    {
                        Color fullTransparency = new Color(1, 1, 1, 1);
                        poiButton.targetGraphic.color = fullTransparency;
                        Text text = poiButton.GetComponentInChildren<Text>();
                        if (text)
                            text.color = fullTransparency;
                    }

                }
            }
        }
    }
}
