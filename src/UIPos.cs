/*
 * Serializable data types and enums for the inspector. An associator ties a scene object to a POI
 * with a label, an offset and a hideable flag. Position states hold curves for position and size
 * values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct POIAssociator
{
    public GameObject GameObject;
    public ModelPOI POI;
    public string Label;
    public Vector2 offset;
    public bool hideable;
    /// <summary>
    /// Set only from code; when null, POITracker uses its default prefab.
    /// </summary>
    [HideInInspector]
    public GameObject buttonPrefab;
}

public enum PositionName { Close, Open, Middle }
public enum SelectionState { UnSelected, Selected }
public enum HUDState { Scan, ModelSelection, Simulation }
public enum SimulationState { Idle, Explore, Quiz, Results, NoQuiz }

[Serializable]
public struct PositionState
{
    public PositionName name;
    public Property[] properties;
}
[Serializable]
public struct Property
{
    public enum PropertyName { Position, Size }
    public PropertyName property;
    public Vector2 value;
    public AnimationCurve curve;
}
