/*
 * Points the flashlight along the player's smoothed orientation and tints it from the vacuum power
 * and the damage devils reported this frame.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FlashLightColor : MonoBehaviour
{
    public Color DefaultColor = Color.white;
    public Color VacuumOnColor = Color.cyan;
    public Color DamageColor = Color.magenta;

    public float DamageAmount = 1f;
    public float TotalDamage;

    [Range(0f, 1f)] 
    public float Smoothing = 0.9f;

    Light2D flashLight;
    PlayerOrientation player;

    // Start is called before the first frame update
    void Start()
    {
        flashLight = GetComponent<Light2D>();
        player = GameObject.FindWithTag("Player").GetComponent<PlayerOrientation>();
    }

    // Update is called once per frame
    // Rotates the flashlight smoothly
    void Update()
    {
        var flashlightAngle = player.CurrentSmoothOrientation - 90;
        var targetQuaternion = Quaternion.Euler(0, 0, flashlightAngle);
        // The light moves 40% of the remaining angle each frame, so turn speed depends on frame
        // rate.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetQuaternion, .4f);
    }

    private void LateUpdate()
    {
        Color targetColor = DefaultColor;
        targetColor = Color.Lerp(targetColor, VacuumOnColor, VacuumController.main.ImmediateVacuumPower);
        // Devils add damage in Update, before this LateUpdate runs. Color.Lerp clamps the ratio,
        // so DamageAmount or more gives pure DamageColor.
        targetColor = Color.Lerp(targetColor, DamageColor, TotalDamage / DamageAmount);
        float smoothing = 1f - Smoothing;
        // With Smoothing 0.9, the light moves 10% toward the target each frame.
        targetColor = Color.Lerp(flashLight.color, targetColor, smoothing);
        flashLight.color = targetColor;
        // Cleared so the next frame sums only new damage.
        TotalDamage = 0f;
    }
}
