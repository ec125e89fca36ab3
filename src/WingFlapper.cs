/*
 * Swings the object about Z; Lerp clamps its 0.3–1.3 input, giving −20 to 50 degrees, mirrored
 * when flipped.
 */
using UnityEngine;

public class WingFlapper : MonoBehaviour
{
    public bool flipped = false;

    // Update is called once per frame
    void Update()
    {
        float flip = flipped ? -1f : 1f;
        transform.rotation = Quaternion.Euler(0f, 0f, flip * Mathf.Lerp(-50, 50, 0.8f + 0.5f * Mathf.Sin(Time.fixedTime * 50)));
    }
}
