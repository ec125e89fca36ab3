/*
 * Pressing Enter, Space or Escape calls NextLevel on the assigned Cutscene.
 */
using UnityEngine;

public class Skip : MonoBehaviour
{
    public Cutscene scene;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
            scene.NextLevel();
    }
}
