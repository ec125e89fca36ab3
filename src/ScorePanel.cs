/*
 * Collects damage reported through AddDamage during a frame. In LateUpdate it adds that damage to
 * the score, multiplied by a combo built from sustained damage. It then updates the text and the
 * red overlay and clears the frame's total.
 */
using UnityEngine;
using TMPro;

public class ScorePanel : MonoBehaviour
{
    public static ScorePanel instance;
    public float totalScore { get; private set; }
    private float totalDamageThisFrame = 0f;
    public TextMeshProUGUI scoreText;
    public UnityEngine.UI.Image redOverlay;
    int lastCombo = 1;
    float damageInStreak;
    public bool devilBoomNow { get; private set; }
    public static void AddDamage(float damageDoneThisFrame)
    {
        if (instance == null) return;
        instance.totalDamageThisFrame += damageDoneThisFrame;
    }

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        float damagePerSecond = totalDamageThisFrame / Time.deltaTime;

        damageInStreak += totalDamageThisFrame;

        // A frame under 10 damage per second, including one with no damage, resets the streak; a
        // streak of 26 gives combo 1 + 3 = 4x.
        if (damagePerSecond < 10) damageInStreak = 0;

        int currentCombo = 1 + Mathf.RoundToInt(damageInStreak / 10f);

        totalScore += totalDamageThisFrame * currentCombo;

        var totalScoreString = Mathf.RoundToInt(totalScore).ToString();
        
        scoreText.text = $"Score: {totalScoreString}\nCombo: {currentCombo}x";

        // Alpha rises 0.1 per combo step and stays at 0.5 from 6x on, since Lerp clamps.
        redOverlay.color = new Color(redOverlay.color.r, redOverlay.color.g, redOverlay.color.b, Mathf.Lerp(0, 0.5f, (currentCombo-1) / 5f));

        devilBoomNow = currentCombo > lastCombo;

        lastCombo = currentCombo;
        totalDamageThisFrame = 0f;
    }
}
