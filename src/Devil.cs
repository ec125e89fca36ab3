/*
 * Drives a spawned devil. Each physics step pushes it with a sine-based wandering force, a push
 * away from the player that grows as the player gets closer, and the vacuum's suction. Each frame
 * it tilts with its horizontal speed and takes damage from that suction while within
 * MaxDamageDistance of the player. It reports the damage to the flashlight and score, and it
 * shrinks with its remaining health. At zero health it notifies GameController.Instance and
 * destroys itself.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class Devil : MonoBehaviour
{
    [Header("Force multipliers")]
    public float timeMultiplier = 1f;
    public float wanderingForceMultiplier = 1f;
    /// <summary>
    /// We multiply the tilt by this number
    /// </summary>
    public float tiltingMultiplayer = 1.3f;

    public float repulsionForceMultiplier = 1f;
    
    [Header("Health")] 
    public float Health = 100f;

    public float DamageRate = 100f;
    public float MaxDamageDistance = 5f;

    public float MaxScale = 1f;
    public float MinScale = 0.1f;

    private Rigidbody2D rigidbody;
    private new Camera camera;
    private VacuumController vacuumController;
    public ParticleSystem boomSystem;
    
    private float maxHealth;
    private Transform player;
    private FlashLightColor flashlight;
    
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        camera = Camera.main;
        vacuumController = VacuumController.main;
        rigidbody.velocity = new Vector2(5,5);
        maxHealth = Health;
        player = GameObject.FindWithTag("Player").transform;
        flashlight = player.GetComponentInChildren<FlashLightColor>();
    }

    void FixedUpdate()
    {
        var toPlayerDirection = vacuumController.PlayerPosition - rigidbody.position;
        
        // add wandering
        var wandering = new Vector2(
            Mathf.Sin(Time.fixedTime * timeMultiplier),
            Mathf.Cos(Time.fixedTime * timeMultiplier * 0.8f)
        ) * wanderingForceMultiplier;
        rigidbody.AddForce(wandering);
        
        // keep distance from player
        float repulsionForce = repulsionForceMultiplier / toPlayerDirection.magnitude;
        // Repulsion is the multiplier divided by the distance, capped at 10. With multiplier 1, a
        // distance of 4 gives 0.25, while a distance of 0.05 would give 20 and is cut to 10.
        repulsionForce = Mathf.Clamp(repulsionForce, 0f, 10f);
        rigidbody.AddForce(-toPlayerDirection.normalized * repulsionForce);

        var suckingForce = vacuumController.CalculateSuctionForce(rigidbody.position);
        rigidbody.AddForce(suckingForce);
    }

    private void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, -rigidbody.velocity.x * tiltingMultiplayer);
        
        OnSuck();
    }

    public float ComputeDamage()
    {
        var suckingForce = vacuumController.CalculateSuctionForce(rigidbody.position);
        var force = suckingForce.magnitude;
        
        // when too far away, do nothing 
        if (Vector3.Distance(transform.position, player.position) > MaxDamageDistance)
        {
            return 0f;
        }     
        
        // This is scaled by frame time because it runs once per Update. A force of 2 with
        // DamageRate 100 at 0.02 s per frame removes 4 health.
        return force * DamageRate * Time.deltaTime;
    }
    
    /// <summary>
    /// The scale set afterwards follows Health / maxHealth, and Lerp clamps that ratio. Half health
    /// gives 0.55 with the default scales, and zero or less gives MinScale.
    /// </summary>
    void OnSuck(){ 
        float damage = ComputeDamage();
        
        // apply the damage
        flashlight.TotalDamage += damage;
        ScorePanel.AddDamage(damage);
            
        Health -= damage;
        if (Health <= 0f) Die();

        // scale
        transform.localScale = Vector3.one * Mathf.Lerp(MinScale, MaxScale, Health / maxHealth);
    }

    void Die()
    {
        GameController.Instance.KillDevil();
        Destroy(gameObject);
    }
}
