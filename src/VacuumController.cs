/*
 * Tracks the vacuum input (Space or left mouse) and exposes press and release edges for other
 * scripts. It eases a 0-to-1 power toward the button state and toggles the particle force field.
 * CalculateSuctionForce then computes the pull on a given position.
 */
using UnityEngine;

public class VacuumController : MonoBehaviour
{ 
    public static VacuumController main;
    public Vector2 PlayerPosition
    {
        get
        {
            return transform.position;
        }
    }

    private PlayerOrientation playerOrientation;
    private ParticleSystemForceField forceField;

    public float vacuumForceMultiplier = 5f;

    void Awake()
    {
        // Set in Awake so scripts reading main in their Start find it.
        main = this;
    }

    public float ImmediateVacuumPower { get; private set; }

    private bool lastVacuumButton = false;
    public bool VacuumButtonPressed { get; private set; }
    public bool OnVacuumButtonDown { get; private set; }
    public bool OnVacuumButtonUp { get; private set; }
    void Start()
    {
        playerOrientation = GetComponent<PlayerOrientation>();
        forceField = GetComponentInChildren<ParticleSystemForceField>();
    }

    void Update()
    {
        // Vacuum Button
        lastVacuumButton = VacuumButtonPressed;
        VacuumButtonPressed = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0);
        OnVacuumButtonDown = !lastVacuumButton && VacuumButtonPressed;
        OnVacuumButtonUp = lastVacuumButton && !VacuumButtonPressed;

        forceField.enabled = VacuumButtonPressed;

        UpdateVacuumPower();
    }

    void UpdateVacuumPower()
    {
        if (VacuumButtonPressed)
        {
            // Moves 10% of the way to full per frame while held, and 30% toward zero when
            // released.
            ImmediateVacuumPower = Mathf.Lerp(ImmediateVacuumPower, 1f, .1f);
        }
        else
        {
            ImmediateVacuumPower = Mathf.Lerp(ImmediateVacuumPower, 0f, .3f);
        }
    }

    public Vector2 CalculateSuctionForce(Vector2 devilPosition)
    {
        Vector2 delta = PlayerPosition - devilPosition;

        // With a multiplier of 5, distance 2 gives 2.5; distance 0.25 gives 20, which is capped at
        // 10.
        float magnitude = vacuumForceMultiplier / delta.magnitude;
        magnitude = Mathf.Clamp(magnitude, 0, 10);
        // Targets behind the aim direction get zero pull; the result points from the target toward
        // the player.
        float dot = Mathf.Clamp01(Vector2.Dot(-delta.normalized, playerOrientation.PointingVector));
        
        return delta.normalized * (magnitude * ImmediateVacuumPower * dot);

    }
}
