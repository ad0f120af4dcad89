/*
 * Data asset grouping a model's title, its prefab, its quiz and its list of animations.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newModel", menuName = "App Data/new model", order = 1)]
public class Model : ScriptableObject
{
    public string title;
    public GameObject prefab;
    public Quiz quiz;
    public List<ModelAnimation> animations;
}
