/*
 * Runs scene changes behind a loading canvas. ShowLoader raises the canvas animator's Visible
 * flag, waits hideTransitionDuration, runs onShown, lowers the flag, waits again and runs
 * onHidden. LoadSceneAnimated loads the scene inside onShown and stores its callback, which the
 * sceneLoaded handler calls once and then clears. The static loader field holds whichever instance
 * ran Awake most recently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public delegate void OnLoader();

    public delegate void OnScene();

    public double hideTransitionDuration = 0.2;

    [HideInInspector]
    public static SceneLoader loader;

    public Canvas loadingCanvas;
    
    private Animator loadingCanvasAnimator;

    public const string KeepMeTag = "KeepMeBetweenScenes";

    OnScene loadSceneCallback = null;

    void Awake()
    {
        loader = this; // simplest singleton...
        // Subscribed in Awake and removed in OnDestroy, so a destroyed loader is not called back
        // by later scene loads.
        SceneManager.sceneLoaded += newSceneLoaded;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!loadingCanvas)
            Debug.LogWarning("Un loading canvas doit être associé au SceneLoader !");
        
        loadingCanvasAnimator = loadingCanvas.GetComponent<Animator>();
        if (!loadingCanvasAnimator)
            Debug.LogWarning("Un Animator avec les trigger 'Show' et 'Hide' doit être associé au canvas !");
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= newSceneLoaded;
    }

    void newSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (loadSceneCallback != null)
        {
            loadSceneCallback();
            loadSceneCallback = null;
        }
    }

    public void LoadSceneAnimated(string sceneName, OnScene onSceneLoaded = null)
    {
        ShowLoader(() => {
            // LoadScene completes in a later frame, so storing the callback right after the call
            // still happens before sceneLoaded fires.
            SceneManager.LoadScene(sceneName);
            if (onSceneLoaded != null)
            {
                loadSceneCallback = onSceneLoaded;
            }
        });
    }

    public void ShowLoader(OnLoader onShown, OnLoader onHidden = null)
    {
        StartCoroutine(ShowLoaderRoutine(onShown, onHidden));
    }

    IEnumerator ShowLoaderRoutine(OnLoader onShown, OnLoader onHidden)
    {
        loadingCanvasAnimator.SetBool("Visible", true);

        float timer = 0;
        while (timer < hideTransitionDuration)
        {
            // The yield comes before the time is added, so each wait lasts at least one frame
            // unless the duration is zero or less.
            yield return 0;
            timer += Time.deltaTime;
        }

        onShown();

        loadingCanvasAnimator.SetBool("Visible", false);

        timer = 0;
        while (timer < hideTransitionDuration)
        {
            yield return 0;
            timer += Time.deltaTime;
        }

        if (onHidden != null)
        {
            onHidden();
        }
    }
}
