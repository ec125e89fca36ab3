/*
 * Drives three audio sources for the start, run and stop of the vacuum from VacuumController's
 * edge flags. It tracks a 0-to-1 soundFrequency, so a press or release during a transition resumes
 * the other clip where its curve equals that level.
 */
using UnityEngine;

public class VacuumSound : MonoBehaviour
{
    public AudioSource startSource;
    public AudioSource runSource;
    public AudioSource endSource;

    public AnimationCurve startCurve;
    public AnimationCurve endCurve;

    [Range(0f, 1f)]
    public float globalVacuumVolume = 1f;

    float soundFrequency;

    VacuumController vacuumController;

    private void Start()
    {
        vacuumController = VacuumController.main;
    }

    private void Update()
    {
        startSource.volume = globalVacuumVolume;
        runSource.volume = globalVacuumVolume;
        endSource.volume = globalVacuumVolume;

        // Vacuum running
        if (vacuumController.OnVacuumButtonDown)
        {
            // Curve time is treated as a fraction of the clip; the run loop is scheduled for when
            // the rest of the start clip finishes.
            startSource.time = TimeFromValue(startCurve, soundFrequency) * startSource.clip.length;
            startSource.Play();
            startSource.Play(); // Crackling removal
            runSource.PlayDelayed(startSource.clip.length - startSource.time);
        }

        if (vacuumController.OnVacuumButtonUp)
        {
            startSource.Stop();
            runSource.Stop();
            endSource.time = TimeFromValue(endCurve, soundFrequency) * endSource.clip.length;
            endSource.Play();
        }

        if (vacuumController.VacuumButtonPressed)
        {
            if (startSource.isPlaying)
            {
                // Once the start clip ends the level is held at 1, and once the end clip ends it
                // is held at 0.
                soundFrequency = startCurve.Evaluate(startSource.time / startSource.clip.length);
            }
            else
            {
                soundFrequency = 1f;
            }
        }
        else
        {
            if (endSource.isPlaying)
            {
                soundFrequency = endCurve.Evaluate(endSource.time / endSource.clip.length);
            }
            else
            {
                soundFrequency = 0f;
            }
        }
    }

    /// <summary>
    /// Bisects the curve's key time range to find where it equals value, assuming a monotonic curve
    /// whose direction comes from sign. It stops after 1000 steps or when the range is narrower
    /// than precision. For example, a linear curve from 0 to 1 over times 0–1 with value 0.25
    /// returns about 0.25.
    /// </summary>
    static float TimeFromValue(AnimationCurve c, float value, float precision = 0.000001f)
    {
        float start = c.keys[0].time;
        float end = c.keys[c.keys.Length - 1].time;
        float mid = (end + start) / 2;
        float valueMid = c.Evaluate(mid);

        int it = 0;
        float sign = Mathf.Sign(c.keys[c.keys.Length - 1].value - c.keys[0].value);
        while (it < 1000 && Mathf.Abs(start - end) > precision)
        {
            if ((valueMid - value) * sign > 0)
                end = mid;
            else
                start = mid;
            mid = (end + start) / 2;
            valueMid = c.Evaluate(mid);
            ++it;
        }
        return mid;
    }
}
