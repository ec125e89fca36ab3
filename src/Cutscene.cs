using UnityEngine;
using UnityEngine.SceneManagement;

public class Cutscene : MonoBehaviour
{
    /// <summary>
    /// Loads the next scene in build order, so this scene must sit directly before its level in the
    /// build settings.
    /// </summary>
    public void NextLevel()
    {
        // Replace FadeToLevel with normal scene transitions if you don't want to use the fading functionality
        FadeToBlack.current.FadeToLevel(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
