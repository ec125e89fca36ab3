/*
 * Restarts by fading to the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class End : MonoBehaviour
{
    public void Restart()
    {
        FadeToBlack.current.FadeToLevel(1);
    }
}
