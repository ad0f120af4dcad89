using System.Collections.Generic;
using UnityEngine;

/***
 * Associates a list of POI position and orientations that can be displayed at
 * good points on the model of interest.
 */
public class POIList : MonoBehaviour
{
    public bool IsDefault;
    public string Identifier;
    public POIAssociator[] POIs;

    //--------------------------

    /**
     * Extracts a subset of POIAssociators from the current list.
     * The order of the elements is determined by the order of the POIs in the param.
     */
    public POIAssociator[] SubsetFromPOIs(ModelPOI[] modelPOIs)
    {
        List<POIAssociator> associators = new List<POIAssociator>();

        foreach(var poi in modelPOIs)
        {
            // Associators missing from POIs come through as null entries at their position,
            // keeping the output in the same order as the input.
            POIAssociator associator = System.Array.Find(POIs, p => p.POI == poi);
            associators.Add(associator);
        }

        return associators.ToArray();
    }

    /**
     * Finds a POIList component either directly attached to this GameObject
     * or anywhere downstream in the hierarchy.
     */
    static public POIList POIListInGameObject(GameObject gameObject, string identifier = null)
    {
        // Includes lists on this object and on inactive-free descendants; a single list is
        // returned regardless of identifier.
        POIList[] poiLists = gameObject.GetComponentsInChildren<POIList>();
        if (poiLists.Length == 0){
            return null;
        } else if (poiLists.Length == 1){
            return poiLists[0];
        }

        // With an identifier an exact match is required, otherwise null; without one the first
        // IsDefault list wins, then the first list found.
        if(identifier != null)
        {
            foreach(var list in poiLists)
            {
                if(list.Identifier == identifier)
                    return list;
            }
            return null;
        }
        else
        {
            foreach(var list in poiLists)
            {
                if(list.IsDefault)
                    return list;
            }
            return poiLists[0];
        }
    }
}
