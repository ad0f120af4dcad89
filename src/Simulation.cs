/*
 * Data asset for a simulation: an ordered list of models whose first entry is the default, with
 * Previous and Next stepping through that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "newSimulation", menuName = "App Data/new simulation", order = 0)]
public class Simulation : ScriptableObject
{
    public string title;
    public List<Model> models;

    public string Title => title;

    public GameObject[] gameObjects
    {
        get
        {
            return (from model in models select model.prefab).ToArray();
        }
    }

    public Model DefaultModel
    {
        get
        {
            if (models.Count > 0) return models[0];
            return null;
        }
    }

    public Model Previous(Model model)
    {
        int index = models.IndexOf(model);
        // IndexOf gives -1 for a model not in the list, so both Previous and Next return null for
        // it, as they do past either end.
        if (index >= 1) return models[index - 1];
        return null;
    }

    public Model Next(Model model)
    {
        int index = models.IndexOf(model);
        if (index >= 0 && index < models.Count - 1) return models[index + 1];
        return null;
    }
}
