/*
 * Plays alternating tick and tock sounds whose spacing shrinks as the player nears the closest
 * entry in GameController's interactables; nothing plays and the timer pauses while that
 * collection is empty.
 */
using UnityEngine;
using System.Linq;


public class TickTock : MonoBehaviour
{
    public AudioClip TickSound;
    public AudioClip TockSound;

    public float DistanceMin = 2f;
    public float DistanceMax = 10f;

    public float IntervalMin = .3f;
    public float IntervalMax = 2f;

    Transform player;
    AudioSource audioSource;

    float time = 0f;

    bool tickTock = false;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if(GameController.Instance.Interactables.Count > 0)
        {
            float min = GameController.Instance.Interactables.Min(i => Vector3.Distance(i.transform.position, player.position));

            // Distance at or below DistanceMin gives IntervalMin, at or above DistanceMax gives
            // IntervalMax; with the defaults, 6 units gives 1.15 seconds.
            float interval = Mathf.Lerp(IntervalMin, IntervalMax, Mathf.InverseLerp(DistanceMin, DistanceMax, min));

            time += Time.deltaTime;

            if (time >= interval)
            {
                Tick();
            }
        }

    }

    void Tick()
    {
        // tickTock starts false, so the first sound is TockSound.
        if(tickTock)
        {
            audioSource.PlayOneShot(TickSound);
        }
        else
        {
            audioSource.PlayOneShot(TockSound);
        }
        tickTock = !tickTock;
        time = 0f;
    }
}
