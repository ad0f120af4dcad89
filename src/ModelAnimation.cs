/*
 * Data asset holding an animation's display title and a transition name string.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newModelAnimation", menuName = "App Data/new model animation", order = 2)]
public class ModelAnimation : ScriptableObject
{
    public string title;
    public string transitionName;
}
