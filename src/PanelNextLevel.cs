/*
 * Fades its panel in from fully transparent, starting half a second after Start and lasting about
 * one second; NextLevel asks FadeToBlack to load the scene after the active one in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CanvasGroup))]
public class PanelNextLevel : MonoBehaviour
{
    CanvasGroup canvasGroup;
    // Start is called before the first frame update
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        StartCoroutine(FadeIn());
    }


    public void Appear()
    {
        gameObject.SetActive(true);
    }
    



    IEnumerator FadeIn(float time = 1f)
    {
        yield return new WaitForSeconds(0.5f);
        // t grows by this frame's share of time, so the fade spans time seconds; alpha is then set
        // to 1 because the loop can stop short of it.
        for (float t = 0f; t <= 1f; t += Time.deltaTime / time)
        {
            canvasGroup.alpha = t;
            yield return null;
        }
        canvasGroup.alpha = 1f;
    }

    public void NextLevel()
    {
        FadeToBlack.current.FadeToLevel(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
