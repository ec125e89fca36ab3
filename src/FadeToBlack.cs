using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades image to black using coroutine.
/// Can also load a level.
/// Attach to child of an object with canvas.
/// </summary>
[RequireComponent(typeof(Image))]
public class FadeToBlack : MonoBehaviour
{
    public float StepSize = 0.02f;

    [Tooltip("When the alpha of Image is zero, disable it completely to allow mouse clicks through.")]
    public bool DisableImageWhenNotUsed = true;

    new Image renderer;

    public static FadeToBlack current;

    void Awake()
    {
        // Only one fader survives; a duplicate arriving with a reloaded scene destroys its whole
        // object.
        if (current != null && current != this)
        {
            Destroy(gameObject);
            return;
        }

        current = this;

        if (GetComponentInParent<Canvas>() == null)
        {
            throw new System.InvalidOperationException("Parent object with Canvas is required.");
        }

        // Sets this to not be destroyed when reloading scene.
        DontDestroyOnLoad(transform.parent.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // cache the image renderer
        renderer = GetComponent<Image>();
        if (DisableImageWhenNotUsed)
        {
            // A hidden image lets clicks reach the UI below until a fade starts.
            renderer.enabled = false;
        }
    }

    // fade without loading scene
    public void Fade(float time = 1f)
    {
        Fade(() => { }, time);
    }

    public void FadeToLevel(string levelName, float time)
    {
        Fade(() => { SceneManager.LoadScene(levelName); }, time);
    }

    public void FadeToLevel(string levelName)
    {
        FadeToLevel(levelName, 1f);
    }

    /// <summary>
    /// Fades to level, i.e. loads level with Unity SceneManager
    /// </summary>
    /// <param name="levelIndex"> Level= is an index in build settings.</param>
    /// <param name="time">Time of fading</param>
    public void FadeToLevel(int levelIndex, float time)
    {
        Fade(() => { SceneManager.LoadScene(levelIndex); }, time);
    }

    public void FadeToLevel(int levelIndex)
    {
        FadeToLevel(levelIndex, 1f);
    }

    /// <summary>
    /// Fades the image to black.
    /// <param name="inTheMiddle">Delegate function to run while the Image is full screen.</param>
    /// <param name="time">Time of fading.</param>
    /// </summary>
    public void Fade(System.Action inTheMiddle, float time = 1f)
    {
        StartCoroutine(FadeCoroutine(inTheMiddle, time));
    }

    private IEnumerator FadeCoroutine(System.Action inTheMiddle, float time)
    {
        // when enabled, disable it when done
        if(DisableImageWhenNotUsed) {
            renderer.enabled = true;
        }
        
        // Each step waits time * StepSize and adds StepSize, so one ramp takes about time seconds:
        // time 1 gives 50 waits of 0.02 s, and time 2 gives 50 waits of 0.04 s.
        float t = 0f;
        while (t <= 1f)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, t);
            // Realtime waits keep the fade running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(time * StepSize);
            t += StepSize;
        }

        // The loop can stop just short of 1, so alpha is forced to fully opaque before the
        // callback.
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1f);

        // Runs while the screen is fully covered, which hides the scene switch.
        inTheMiddle();

        t = 1f;
        while (t >= 0f)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, t);
            yield return new WaitForSecondsRealtime(time * StepSize);
            t -= StepSize;
        }

        // Likewise forces full transparency after the ramp down.
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 0f);

        if (DisableImageWhenNotUsed)
        {
            renderer.enabled = false;
        }
    }

    /// <summary>
    /// Adds Image with white texture to the object as a child of canvas, enables raycasting
    /// and stretches to the whole screen.
    /// </summary>
    void Reset()
    {
        // set image to transparent
        renderer = GetComponent<Image>();
        renderer.color = new Color(0f, 0f, 0f, 0f);

        // set sprite to white and create it 
        renderer.sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0f, 0f, Texture2D.whiteTexture.width, Texture2D.whiteTexture.height),
            new Vector2(Texture2D.whiteTexture.width / 2f, Texture2D.whiteTexture.height / 2f));


        // add canvas or warning if missing
        if (GetComponentInParent<Canvas>() == null)
        {
            Debug.LogWarning("FadeToBlack requires to be placed inside a Canvas. Creating an empty Canvas...");

            GameObject gobj = new GameObject();
            gobj.name = "FadeToBlackCanvas";
            transform.SetParent(gobj.transform);

            Canvas cnvs = gobj.AddComponent<Canvas>();
            cnvs.renderMode = RenderMode.ScreenSpaceOverlay; // means canvas=screen and takes all of it.
            cnvs.sortingOrder = 10; // make sure it is rendered last and therefore on the top
        }

        // Anchors from 0 to 1 with zero size delta stretch the image over the whole canvas.
        RectTransform rectTransform = GetComponent<RectTransform>();

        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;

        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.anchoredPosition = Vector2.zero;
    }
}
