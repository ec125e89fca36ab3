/*
 * Each frame sets the flapping volume from the devil's distance to the player, fading linearly to
 * silence at silentDistance (a distance of 5 out of 10 gives 0.5). The scream starts whenever
 * suction reaches screamingForceThreshold and it isn't already playing, so it can repeat.
 */
using System.Linq;
using UnityEngine;

public class DevilAudio : MonoBehaviour
{
    private VacuumController vacuumController;
    public AudioSource flappingSource;
    public AudioSource screamingSource;

    /// <summary>
    /// After this distance from the player, the flapping won't be heard anymore.
    /// </summary>
    public float silentDistance = 10f;
    
    public float screamingForceThreshold = 10f;
    
    void Start()
    {
        vacuumController = VacuumController.main;
    }

    void Update()
    {
        var position = (Vector2) transform.position;
        var direction = position - vacuumController.PlayerPosition;
        var distance = direction.magnitude;
        flappingSource.volume = 1f - Mathf.Clamp01(distance / silentDistance);

        var force = vacuumController.CalculateSuctionForce(position).magnitude;
        if (!screamingSource.isPlaying && force >= screamingForceThreshold)
        {
            screamingSource.Play();
        }
    }
}
