/*
 * Plays the sound on the first trigger entry only. With no source set, it does nothing.
 */
using UnityEngine;

public class playOnEnter : MonoBehaviour
{
    public AudioSource audioSource;

    private bool happened;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (audioSource != null && !happened)
        {
            audioSource.Play();
            happened = true;
        }
    }
}
