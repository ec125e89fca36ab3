/*
 * Reads WASD or arrow keys each physics step and turns them into a direction of length one. It
 * feeds that direction to the animator and pushes the Rigidbody2D with a force scaled per axis by
 * ForceSizes. It also fades the footstep audio toward full or silent depending on whether any
 * movement key is held.
 */
using System;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Vector2 ForceSizes = new Vector2(50f, 50f);
    [Range(0f, 1f)]
    public float FootstepsVolume = 1f;
    [Range(0f, 1f)]
    public float FootstepsVolumeSmoothing = 0.95f;

    PlayerOrientation playerOrientation;
    Rigidbody2D rigidbody;
    AudioSource footstepsAudioSource;
    Animator animator;

    static readonly int HorizontalMovement = Animator.StringToHash("horizontal_movement");
    static readonly int VerticalMovement = Animator.StringToHash("vertical_movement");

    void Start()
    {
        playerOrientation = GetComponent<PlayerOrientation>();
        rigidbody = GetComponent<Rigidbody2D>();
        footstepsAudioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        float verticalInput = 0f;
        // Vertical movement
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            verticalInput++;
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            verticalInput--;

        // Opposite keys held together cancel to zero.
        verticalInput = Mathf.Clamp(verticalInput, -1f, 1f);

        // Horizontal movement
        float horizontalInput = 0f;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            horizontalInput++;
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            horizontalInput--;

        horizontalInput = Mathf.Clamp(horizontalInput, -1f, 1f);

        
        // Diagonal input such as (1, 1) has magnitude about 1.414, so each axis becomes about
        // 0.707 and diagonal moves push no harder than straight ones; zero input skips the
        // division.
        float magnitude = new Vector2(verticalInput, horizontalInput).magnitude;
        if (magnitude > 0f)
        {
            verticalInput /= magnitude;
            horizontalInput /= magnitude;
        }

        animator.SetFloat(HorizontalMovement, horizontalInput);
        animator.SetFloat(VerticalMovement, verticalInput);
        


        FootstepsSound(magnitude > 0f);

        rigidbody.AddForce(new Vector2(horizontalInput * ForceSizes.x, verticalInput * ForceSizes.y));
    }

    void FootstepsSound(bool isMoving)
    {
        float targetVolume = isMoving ? FootstepsVolume : 0f;

        // Closes 1 − FootstepsVolumeSmoothing of the gap per physics step: with 0.95, a silent
        // source reaches 5% of FootstepsVolume after one step.
        footstepsAudioSource.volume = Mathf.Lerp(footstepsAudioSource.volume, targetVolume, 1f - FootstepsVolumeSmoothing);
    }
}
