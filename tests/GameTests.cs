/*
 * Each test resets the shared Engine, loads a numbered scene, steps once, then feeds text commands
 * through Program.Run and checks objects, sounds, UI and scores. The tests share static state such
 * as the Engine and GameController.Instance, so they run one at a time. Helpers build on one
 * another: Play starts a scene, Run asserts that every command is accepted, Aim turns world
 * positions into pointer commands, and Release and Suck use these to free a devil and keep the
 * vacuum on it. The leaderboard test is the only one that loads no scene; it calls
 * LeaderboardFacet directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game as the example does: its scenes, its frame loop and typed commands.
public class GameTests
{
    /// <summary>
    /// The player is looked up by tag on every use, so after a scene change it returns the new
    /// player rather than a stale one.
    /// </summary>
    static GameObject Player => GameObject.FindWithTag("Player");
    static GameController Game => GameController.Instance;
    static Image Fader => FadeToBlack.current.GetComponent<Image>();

    /// <summary>
    /// Engine.Reset comes first so that no objects from an earlier test remain when the scene
    /// loads. One Engine.Step runs before the given commands.
    /// </summary>
    static void Play(int scene, params string[] lines)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step();
        Run(lines);
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            // The command text is the assertion message, so a rejected command is named in the
            // failure.
            Assert.True(Program.Run(line), line);
        }
    }

    static T[] All<T>() where T : Object
    {
        // Inactive objects are excluded, so a hidden object such as the next-level panel is not
        // found here; that test uses Resources.FindObjectsOfTypeAll instead.
        return Object.FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
    }

    static void Aim(Vector2 at)
    {
        // This assumes 50 pixels per world unit around (400, 300). For example, at = (2, -1) gives
        // "mouse 500 250".
        Run($"mouse {400f + at.x * 50f} {300f + at.y * 50f}");
    }

    // Walks to the haunted object on the right and releases its devil.
    static Devil Release()
    {
        // This walks right to the haunted object and presses E. It then runs 40 more frames and
        // expects exactly one devil.
        Play(1, "D 32", "E 1", "40");
        return All<Devil>().Single();
    }

    static void Suck(int frames, string button = "Space")
    {
        // The loop steps by 10, which matches the count sent with the button, so frames is rounded
        // up to a multiple of 10: 25 gives three rounds.
        for (int i = 0; i < frames; i += 10)
        {
            // Each devil is aimed at in turn, so with several devils the last one listed is the
            // one finally aimed at.
            All<Devil>().ToList().ForEach(d => Aim(d.transform.position));
            Run(button + " 10");
        }
    }

    static int Combo(string text)
    {
        // If the text has no "Combo: Nx" part, the parse fails and the test throws.
        return int.Parse(Regex.Match(text, @"Combo: (\d+)x").Groups[1].Value);
    }

    [Fact]
    public void WalkingMovesThePlayerNoFasterOnADiagonalAndFadesTheFootsteps()
    {
        Play(1, "D 20");
        var animator = Player.GetComponent<Animator>();
        var footsteps = Player.GetComponent<AudioSource>();
        float straight = Player.transform.position.x;
        Assert.True(straight > 1f);
        Assert.Equal(1f, animator.GetFloat("horizontal_movement"));
        Assert.True(footsteps.volume > 0.5f);
        Run("50");
        Assert.True(footsteps.volume < 0.1f);
        Assert.Equal(0f, animator.GetFloat("horizontal_movement"));
        Vector2 start = Player.transform.position;
        Run("W D 20");
        // The diagonal walk must cover the same distance as the straight one within 1%. Its
        // vertical animator value 0.7071 is 1/√2 of a unit step.
        Assert.InRange(((Vector2)Player.transform.position - start).magnitude, straight * 0.99f, straight * 1.01f);
        Assert.Equal(0.7071f, animator.GetFloat("vertical_movement"), 3);
    }

    [Fact]
    public void ThePointerSetsTheFacingAndTurnsTheFlashlight()
    {
        // Pointer y 100 lies 200 pixels below the centre that Aim uses, so the player faces down
        // and the flashlight turns 180°.
        Play(1, "mouse 400 100", "15");
        var flashlight = Player.transform.GetComponentInChildren<Light2D>().transform;
        Assert.Equal(OrientationValue.Down, Player.GetComponent<PlayerOrientation>().CurrentOrientation);
        Assert.Equal(180f, flashlight.rotation.eulerAngles.z, 0);
        Run("mouse 100 300", "15");
        Assert.Equal(OrientationValue.Left, Player.GetComponent<PlayerOrientation>().CurrentOrientation);
        Assert.Equal(90f, flashlight.rotation.eulerAngles.z, 0);
    }

    [Fact]
    public void EReleasesOneDevilAtAHauntedObjectOnce()
    {
        // E pressed away from any haunt must release nothing.
        Play(1, "E 1");
        Assert.Equal(0, Game.FoundDevils);
        Run("D 32");
        var advice = All<advice>().Single();
        Assert.True(advice.PressEText.gameObject.activeSelf);
        // E is pressed twice, but only one devil may appear and the found count rises by one.
        Run("E 1", "E 1");
        // The haunt is picked as the interactable to the right of the origin.
        var haunt = All<Interactable>().Single(i => i.transform.position.x > 0f);
        Assert.Equal(1, Game.FoundDevils);
        Assert.True(Vector3.Distance(All<Devil>().Single().transform.position, haunt.transform.position) < 0.5f);
        Assert.Same(haunt.normalForm, haunt.parentRenderer.sprite);
        Assert.Equal(Color.white, haunt.lightParent.color);
        Assert.False(advice.PressEText.gameObject.activeSelf);
        Assert.True(advice.SuckDevilText.gameObject.activeSelf);
    }

    [Fact]
    public void TheVacuumPullsADevilInFrontAndNotOneBehind()
    {
        var devil = Release();
        var light = Player.transform.GetComponentInChildren<Light2D>();
        // The aim point is the devil's position mirrored through the player, which is straight
        // away from it. Player (0, 0) and devil (3, 1) give the aim (-3, -1).
        Aim(Player.transform.position * 2f - devil.transform.position);
        Run("Space 30");
        Assert.Equal(100f, devil.Health);
        Assert.True(light.color.r < 0.5f && light.color.g > 0.9f);
        // Mouse0 is the second button here; it must damage the devil just as Space does in the
        // other tests.
        Suck(10, "Mouse0");
        Assert.True(devil.Health < 100f);
        Assert.True(light.color.g < 0.5f && light.color.r > 0.5f);
    }

    [Fact]
    public void SuckedDevilsShrinkAndDieAndOnlyTheLastShowsThePanel()
    {
        var devil = Release();
        var panel = Resources.FindObjectsOfTypeAll<PanelNextLevel>().Single();
        Suck(10);
        Assert.True(devil.transform.localScale.x < 1f);
        Suck(60);
        // This relies on a destroyed object comparing equal to null.
        Assert.True(devil == null);
        Assert.Equal(1, Game.KilledDevils);
        // Each kill adds 40 to the fill width, so two kills give 80.
        Assert.Equal(40f, Game.DevilsProgress.FillArea.sizeDelta.x);
        Assert.False(panel.gameObject.activeSelf);
        // This walks back left to the second haunt and releases its devil.
        Run("A 64", "E 1", "40");
        Suck(60);
        Assert.Equal(2, Game.KilledDevils);
        Assert.Equal(80f, Game.DevilsProgress.FillArea.sizeDelta.x);
        Assert.True(panel.gameObject.activeSelf);
        // The panel is active but still fading in. After 80 more frames it must be fully opaque.
        Assert.True(panel.GetComponent<CanvasGroup>().alpha < 0.5f);
        Run("80");
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void SteadyDamageRaisesTheScoreAndComboUntilItStops()
    {
        Release();
        var text = All<ScorePanel>().Single().scoreText;
        Suck(10);
        int combo = Combo(text.text);
        Suck(20);
        Assert.True(Combo(text.text) > combo && combo > 1);
        // Ten frames without sucking must reset the combo to 1 while the score text still begins
        // with the rounded total.
        Run("10");
        Assert.StartsWith("Score: " + Mathf.RoundToInt(All<ScorePanel>().Single().totalScore), text.text);
        Assert.Equal(1, Combo(text.text));
    }

    static void ClearLevel()
    {
        // This clears both haunts of a level, the right one first, then the left, and sucks each
        // devil for 60 frames.
        Run("D 32", "E 1", "40");
        Suck(60);
        Run("A 64", "E 1", "40");
        Suck(60);
    }

    [Fact]
    public void ScenesFadeIntoEachOtherAndALevelPlaysAgainAfterTheRestart()
    {
        Play(0, "Escape 1", "45");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Fader.enabled && Fader.color.a > 0.5f);
        Run("75");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Fader.enabled);
        ClearLevel();
        Run("click", "120");
        Assert.Equal("End", SceneManager.GetActiveScene().name);
        Run("click", "120");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Returning to the level must leave one fader, not a second copy beside a kept one.
        Assert.Single(All<FadeToBlack>());
        ClearLevel();
        Assert.Equal(2, Game.KilledDevils);
        Assert.Single(All<PanelNextLevel>());
    }

    [Fact]
    public void SoundsFollowTheGame()
    {
        Play(1, "100");
        var ticks = All<TickTock>().Single().GetComponent<AudioSource>();
        int far = ticks.playCount;
        Run("D 32");
        int before = ticks.playCount;
        Run("100");
        // The ticking over 100 frames near the haunt must exceed the ticking over 100 frames
        // farther away.
        Assert.True(ticks.playCount - before > far);

        var vacuum = Player.GetComponent<VacuumSound>();
        Run("Space 10");
        Assert.True(vacuum.startSource.isPlaying && vacuum.runSource.time == 0f);
        Run("Space 50");
        Assert.True(!vacuum.startSource.isPlaying && vacuum.runSource.time > 0f);
        Run("1");
        Assert.True(vacuum.endSource.isPlaying && !vacuum.runSource.isPlaying);

        Run("E 1", "40");
        var devil = All<DevilAudio>().Single();
        float distance = ((Vector2)devil.transform.position - (Vector2)Player.transform.position).magnitude;
        // The flapping volume falls linearly with distance and must be close to 1 - distance /
        // silentDistance, within two decimals.
        Assert.Equal(1f - distance / devil.silentDistance, devil.flappingSource.volume, 2);
        Assert.Equal(0, devil.screamingSource.playCount);
        Suck(20);
        Assert.True(devil.screamingSource.playCount > 0);

        var creak = All<playOnEnter>().Single().audioSource;
        // This walk passes the creaking object's trigger area more than once, yet the sound must
        // play only once.
        Run("A 70", "D 30", "A 30");
        Assert.Equal(1, creak.playCount);
    }

    [Fact]
    public void TheWingsFlapMirrored()
    {
        Release();
        var wings = All<WingFlapper>();
        var left = wings.Single(w => !w.flipped).transform;
        var right = wings.Single(w => w.flipped).transform;
        float first = left.rotation.eulerAngles.z;
        Run("3");
        Assert.NotEqual(first, left.rotation.eulerAngles.z, 1);
        // The wings mirror each other, so their z angles must sum to a multiple of 360, such as 30
        // and 330.
        Assert.Equal(0f, (left.rotation.eulerAngles.z + right.rotation.eulerAngles.z) % 360f, 1);
    }

    [Fact]
    public void TheLeaderboardKeepsTheTopFiveOfALevelAndEstimatesThePosition()
    {
        var facet = new LeaderboardFacet();
        foreach (var (name, score) in new[] { ("a", 50f), ("b", 90.4f), ("c", 80f), ("d", 80f), ("e", 10f), ("f", 70.6f), ("g", 20f) })
        {
            facet.SubmitScore("top", name, score);
        }
        facet.SubmitScore("other", "z", 100f);
        var board = facet.DownloadLeaderboard("top", 80f);
        // Only the level's top five are kept, highest first, and scores are rounded, so 90.4 gives
        // 90 and 70.6 gives 71. The equal scores of c and d keep submission order, and the "other"
        // level's 100 stays out.
        Assert.Equal(new[] { ("b", 90), ("c", 80), ("d", 80), ("f", 71), ("a", 50) }, board.topRecords.Select(r => (r.name, r.score)));
        Assert.Equal(2, board.estimatedPosition);
        Assert.Equal(0, facet.DownloadLeaderboard("top", 0f).estimatedPosition);
    }

    [Fact]
    public void PressingTheVacuumDuringItsEndSoundResumesTheStartSoundPartWay()
    {
        // Space is held for 60 frames and released for 10, and a one-frame press then falls inside
        // the end sound. The start sound must then resume between half and 95% of its length.
        Play(1, "Space 60", "10", "Space 1");
        var vacuum = Player.GetComponent<VacuumSound>();
        Assert.InRange(vacuum.startSource.time / vacuum.startSource.clip.length, 0.5f, 0.95f);
    }

    [Fact]
    public void ADevilBeyondReachTakesNoDamageAndTheTickingStopsWhenNoHauntRemains()
    {
        var devil = Release();
        // Both devils are released, and the player then walks 40 frames farther left. The first
        // devil must then be out of reach of the vacuum.
        Run("A 64", "E 1", "A 40");
        Suck(30);
        Assert.Equal(100f, devil.Health);
        var ticks = All<TickTock>().Single().GetComponent<AudioSource>();
        int count = ticks.playCount;
        // With no haunt left, 100 frames must add no ticks.
        Run("100");
        Assert.Equal(count, ticks.playCount);
    }
}
