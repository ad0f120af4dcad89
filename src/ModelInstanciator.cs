/*
 * Places one model at a time under the AR scene root and removes it, using an optional
 * ScaleInterpolator to scale a new model in or the current one out. currentGameObject tracks the
 * placed instance. The next and previous variants place the model the same way and then pass the
 * placed object to a callback.
 */
using UnityEngine;

public class ModelInstanciator : MonoBehaviour
{
    public Transform ARScene;
    public ScaleInterpolator FaderAnimator;

    public delegate void AnimationCallback();
    public delegate void ModelPlacedCallback(GameObject go);

    /// <summary>
    /// Null when nothing has been placed or when the model had no prefab.
    /// </summary>
    public GameObject currentGameObject { get; protected set; }

    public GameObject placeModel(Model model)
    {
        if (ARScene == null)
        {
            Debug.LogError("AR scene should be associated");
            // Returns null and leaves the current model in place when no scene root is set.
            return null;
        }

        // The previous model is destroyed at once, so only one model is placed at a time: fading it
        // out would be stopped by the new model's fade-in on the same animator, before its end.
        if (currentGameObject != null)
            Destroy(currentGameObject);
        currentGameObject = instanciate(model);
        return currentGameObject;
    }

    public virtual void placeModelNext(Model model, ModelPlacedCallback placed = null)
    {
        GameObject go = placeModel(model);

        if (placed != null)
            placed(go);
    }

    public virtual void placeModelPrevious(Model model, ModelPlacedCallback placed = null)
    {
        GameObject go = placeModel(model);

        if (placed != null)
            placed(go);
    }

    protected GameObject instanciate(Model model)
    {
        if (model.prefab != null)
        {
            GameObject instance = Instantiate(model.prefab) as GameObject;
            instance.transform.SetParent(ARScene, false);

            instance.transform.localPosition = Vector3.zero;

            // The fader is shared: it is pointed at the new instance here and at the outgoing one
            // by RemoveObject.
            if (FaderAnimator)
            {
                FaderAnimator.ConfigureToScaleIn(instance.transform.localScale.x);
                FaderAnimator.ObjectToScale = instance;
                FaderAnimator.Scale();
            }

            return instance;
        }
        else
        {
            Debug.LogError("Cannot find a fbx named " + model.prefab);
        }

        return null;
    }

    /// <summary>
    /// Does nothing when no model is placed, and in that case never runs the callback.
    /// </summary>
    public void RemoveObject(AnimationCallback callback = null)
    {
        if (currentGameObject != null)
        {
            if (FaderAnimator)
            {
                FaderAnimator.ConfigureToScaleOut(currentGameObject.transform.localScale.x);
                FaderAnimator.ObjectToScale = currentGameObject;

                // The object is destroyed, and the callback run, only after the scale-out has
                // finished.
                FaderAnimator.Scale(delegate
                {
                    Destroy(currentGameObject);
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                Destroy(currentGameObject);

                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
