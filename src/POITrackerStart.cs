using UnityEngine;

/// <summary>
/// Tracks a fixed POI list from scene start, without any quiz or model selection.
/// </summary>
public class POITrackerStart : MonoBehaviour
{
    public HUDManager HUDManager;

    public POITracker tracker;
    public POIList list;

    // Use this for initialization
    private void Start()
    {
        tracker.TrackPOIs(list.POIs, false, delegate (ModelPOI poi, bool isSelected)
        {
            HUDManager.ShowPOI(poi);
        });
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
