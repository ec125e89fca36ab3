/*
 * The first trigger entry by any collider shows the press-E hint. From then on, each E press hides
 * it and shows the suck-devil text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class advice : MonoBehaviour
{
    public TextMeshProUGUI PressEText;
    public TextMeshProUGUI SuckDevilText;
    private bool happened;
    void Update()
    {
        if (happened && Input.GetKeyDown(KeyCode.E))
        {
            PressEText.gameObject.SetActive(false);
            SuckDevilText.gameObject.SetActive(true);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!happened)
        {
            happened = true;
            PressEText.gameObject.SetActive(true);
        }
    }
}
