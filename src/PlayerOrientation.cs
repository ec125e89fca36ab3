/*
 * Each frame aims the player at the mouse: it projects the cursor into world space, then stores
 * the unit vector from the player toward it, that vector's angle in degrees, and which of four
 * 90-degree sectors the angle falls in.
 */
using UnityEngine;

public class PlayerOrientation : MonoBehaviour
{
    public UnityEngine.Rendering.Universal.Light2D FlashLight;
    public Camera camera;

    public OrientationValue CurrentOrientation { get; private set; }
    public float CurrentSmoothOrientation { get; private set; }
    public Vector2 PointingVector { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        camera = Camera.main;

        CurrentOrientation = OrientationValue.Down;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 MousePosition = (Vector2)camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camera.nearClipPlane));
        PointingVector = (MousePosition - (Vector2)transform.position).normalized;

        // Atan2 gives −π to π, converted here to −180 to 180 degrees, with 0 pointing right and 90
        // up.
        CurrentSmoothOrientation = Mathf.Atan2(PointingVector.y, PointingVector.x) / Mathf.PI * 180f;

        float o = CurrentSmoothOrientation;

        // Edges go to the earlier branch: exactly 45 is Right, beyond ±135 is Left.
        if (o > -45f && o <= 45f)
            CurrentOrientation = OrientationValue.Right;
        else if (o > -135f && o <= -45f)
            CurrentOrientation = OrientationValue.Down;
        else if (o > 45f && o <= 135f)
            CurrentOrientation = OrientationValue.Up;
        else
            CurrentOrientation = OrientationValue.Left;
    }


}

public enum OrientationValue
{
    Up,
    Right,
    Down,
    Left
}
