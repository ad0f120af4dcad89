/*
 * Moves a RectTransform between named layouts. Move takes the first PositionState whose name
 * matches and applies its properties, each an anchored position or size target. Without animation
 * the values are set at once. With animation each property gets its own coroutine, which lerps
 * from the current value along that property's curve over AnimationDuration and then sets the
 * exact target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPositionInterpolater : MonoBehaviour {

    public delegate void OnAnimationFinished();

    public float AnimationDuration = 0.2f;
    public PositionState[] states;

    RectTransform rectTransform => (RectTransform)this.transform;

    public void Move(PositionName toState, bool animated, OnAnimationFinished finished)
    {
        var matchingStates = from state in this.states where state.name == toState select state;
        // When no state has the requested name, nothing moves and finished is never called.
        if(matchingStates.Count() > 0)
        {
            move(matchingStates.First().properties, animated, finished);
        }
    }

    void move(Property[] properties, bool animated, OnAnimationFinished finished)
    {
        // Pour être sûr que les propriétés du parent sont bien calculées, ce n'est pas automatique
        rectTransform.ForceUpdateRectTransforms();

        // The immediate path never calls finished.
        if (!animated)
        {
            foreach(var property in properties)
            {
                Set(property.value, property.property);
            }
        }
        else
        {
            foreach (var property in properties)
            {
                // finished is passed to every coroutine, so it runs once per property: a state
                // with both position and size calls it twice.
                StartCoroutine(ChangePropertyAnimated(property, AnimationDuration, finished));
            }
        }
    }

    IEnumerator ChangePropertyAnimated(Property toProperty, float duration, OnAnimationFinished finished)
    {
        var from = Vector2.zero;
        switch(toProperty.property)
        {
            case Property.PropertyName.Position:
                from = rectTransform.anchoredPosition;
                break;
            case Property.PropertyName.Size:
                from = rectTransform.sizeDelta;
                break;
        }

        float currentLerpTime = 0;

        yield return 0;
        while (currentLerpTime < duration)
        {
            currentLerpTime += Time.deltaTime;
            var vector = Vector2.Lerp(from, toProperty.value, toProperty.curve.Evaluate(currentLerpTime/duration));
            Set(vector, toProperty.property);
            yield return 0;
        }

        // The final Set lands exactly on the target, whatever the curve returned at its last
        // sample.
        Set(toProperty.value, toProperty.property);

        if (finished != null)
        {
            finished();
        }
    }

    void Set(Vector2 value, Property.PropertyName propertyName)
    {
        switch(propertyName)
        {
            case Property.PropertyName.Position:
                rectTransform.anchoredPosition = value;
                break;
            case Property.PropertyName.Size:
                rectTransform.sizeDelta = value;
                break;
        }
    }
}
