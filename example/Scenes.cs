// The host's part: the scenes built in code, as their scene files would hold them, in build order.
// Art is blank placeholders: sprites of a size, clips of a length.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // This order sets the build indices: Intro 0, Level 1, End 2. Main's LoadScene(0)
        // therefore opens Intro, and LoadScene by name finds its index by matching these names.
        SceneManager.Register(("Intro", Intro), ("Level", Level), ("End", Ending));
    }

    static void Intro()
    {
        Fader();
        var cutscene = Make("Cutscene");
        // Skip's scene field is set to a Cutscene component that is added to the same object.
        Add<Skip>(cutscene, s => s.scene = cutscene.AddComponent<Cutscene>());
    }

    static void Ending()
    {
        Fader();
        Make("End").AddComponent<End>();
    }

    static void Level()
    {
        Fader();
        var game = Make("GameController");
        // Camera.main looks for this tag, together with the camera being enabled.
        Make("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";

        var player = Make("Player");
        player.tag = "Player";
        // With the engine's integration, drag 10 divides the velocity by 1 + 10 × 0.02 = 1.2 every
        // frame, so the player slows quickly once no force is added.
        Add<Rigidbody2D>(player, b => b.drag = 10f);
        player.AddComponent<CircleCollider2D>();
        Add<AudioSource>(player, s => s.volume = 0f);
        player.AddComponent<Animator>();
        player.AddComponent<PlayerMovement>();
        player.AddComponent<PlayerOrientation>();
        player.AddComponent<VacuumController>();
        player.AddComponent<PlayerInteraction>();
        Add<VacuumSound>(player, v =>
        {
            // Each Source call adds another AudioSource with its own blank clip: a 1 s start, a 2
            // s looping run and a 1 s end. The start curve rises from 0 to 1 over one second, and
            // the end curve falls from 1 to 0.
            v.startSource = Source(player, 1f);
            v.runSource = Source(player, 2f, true);
            v.endSource = Source(player, 1f);
            v.startCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            v.endCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        });
        // Flashlight and Vacuum are children at the player's origin, so they move with the player.
        var flashlight = Make("Flashlight", 0f, 0f, player.transform);
        flashlight.AddComponent<Light2D>();
        flashlight.AddComponent<FlashLightColor>();
        Make("Vacuum", 0f, 0f, player.transform).AddComponent<ParticleSystemForceField>();

        // Wardrobe sits at x 4 and Clock at x -4. The Creak zone shares the Clock's x and the
        // Advice zone the Wardrobe's, each with the default radius 2.
        Haunted("Wardrobe", 4f);
        Haunted("Clock", -4f);
        Add<playOnEnter>(Zone("Creak", -4f), p => p.audioSource = Source(p.gameObject, 1f));
        Add<TickTock>(Make("TickTock"), t =>
        {
            Source(t.gameObject, 0.1f);
            t.TickSound = Clip(0.1f);
            t.TockSound = Clip(0.1f);
        });

        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        Add<advice>(Zone("Advice", 4f), a =>
        {
            a.PressEText = Text(canvas, "Press E", false);
            a.SuckDevilText = Text(canvas, "Hold Space to suck the devil", false);
        });
        var score = Make("Score", 0f, 0f, canvas.transform);
        Add<ScorePanel>(score, s =>
        {
            s.scoreText = Text(score, "", true);
            s.redOverlay = Add<Image>(Make("Red", 0f, 0f, score.transform), i => i.color = new Color(1f, 0f, 0f, 0f));
        });
        var bar = Make("Progress", 0f, 0f, canvas.transform);
        bar.AddComponent<RectTransform>().sizeDelta = new Vector2(0f, 40f);
        var fillArea = Make("FillArea", 0f, 0f, bar.transform).AddComponent<RectTransform>();
        Make("Fill", 0f, 0f, fillArea).AddComponent<Image>();
        var progress = Add<ProgressBar>(bar, p =>
        {
            p.FillArea = fillArea;
            p.FillImage = Blank(32, 32);
        });
        var panel = Make("PanelNextLevel", 0f, 0f, canvas.transform);
        panel.AddComponent<PanelNextLevel>();
        // The panel is built inactive, so Program's click and status ignore it until it is
        // activated.
        panel.SetActive(false);

        // During a build the engine's Wake returns at once, so Awake of this and every other
        // component runs only after the whole scene exists and after each set callback here.
        Add<GameController>(game, g =>
        {
            g.DevilPrefab = DevilPrefab();
            g.DevilsProgress = progress;
            g.devilKillSource = Source(game, 1f);
        });
    }

    static GameObject DevilPrefab()
    {
        var devil = Make("Devil");
        Add<Rigidbody2D>(devil, b => b.drag = 2f);
        Add<Devil>(devil, d => d.boomSystem = Make("Boom", 0f, 0f, devil.transform).AddComponent<ParticleSystem>());
        Add<DevilAudio>(devil, a =>
        {
            a.flappingSource = Source(devil, 0.5f, true);
            a.screamingSource = Source(devil, 1f);
            a.screamingForceThreshold = 1f;
        });
        Make("Left wing", -0.3f, 0f, devil.transform).AddComponent<WingFlapper>();
        // The wings sit 0.3 to the left and right of the devil's centre; only the right one is
        // flipped.
        Add<WingFlapper>(Make("Right wing", 0.3f, 0f, devil.transform), w => w.flipped = true);
        // MakePrefab takes the devil and its children out of the scene's objects, so this template
        // gets no frame callbacks.
        return Engine.MakePrefab(devil);
    }

    // A haunted object: its sprite and red light, and a trigger child that releases its devil.
    static void Haunted(string name, float x)
    {
        var thing = Make(name, x, 0f);
        var look = Add<SpriteRenderer>(thing, r => r.sprite = Blank(32, 64));
        var glow = Add<Light2D>(thing, l => l.color = new Color(1f, 0f, 0f));
        // The Haunt trigger is a radius 1 child at the object's centre. It gets the object's
        // renderer and light, plus, as normalForm, a separate blank sprite of the same 32 by 64
        // size.
        Add<Interactable>(Zone("Haunt", 0f, 1f, thing.transform), i =>
        {
            i.parentRenderer = look;
            i.normalForm = Blank(32, 64);
            i.lightParent = glow;
        });
    }

    // FadeToBlack on a new object, set up by its editor Reset, as the editor does.
    static void Fader()
    {
        var fader = new GameObject("Fader");
        fader.AddComponent<FadeToBlack>();
        fader.SendMessage("Reset");
    }

    /// <summary>
    /// The engine reports a trigger overlap only when one of the two objects has a Rigidbody2D,
    /// which here is the player.
    /// </summary>
    static GameObject Zone(string name, float x, float radius = 2f, Transform parent = null)
    {
        var zone = Make(name, x, 0f, parent);
        Add<CircleCollider2D>(zone, c =>
        {
            c.isTrigger = true;
            c.radius = radius;
        });
        return zone;
    }

    static TextMeshProUGUI Text(GameObject parent, string text, bool shown)
    {
        var label = Add<TextMeshProUGUI>(Make(text, 0f, 0f, parent.transform), t => t.text = text);
        label.gameObject.SetActive(shown);
        return label;
    }

    static GameObject Make(string name, float x = 0f, float y = 0f, Transform parent = null)
    {
        var made = new GameObject(name);
        // With no parent the object is a root, so its local position is also its world position.
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static T Add<T>(GameObject target, Action<T> set) where T : Component
    {
        // set runs right after AddComponent and before the component is returned, so callers get
        // it already configured.
        var component = target.AddComponent<T>();
        set(component);
        return component;
    }

    static AudioSource Source(GameObject target, float length, bool loop = false)
    {
        return Add<AudioSource>(target, s =>
        {
            s.clip = Clip(length);
            s.loop = loop;
        });
    }

    static AudioClip Clip(float length)
    {
        return new AudioClip { length = length };
    }

    static Sprite Blank(int width, int height)
    {
        // The pivot is the centre in pixels: for 32 by 64 it is (16, 32).
        return Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), new Vector2(width / 2f, height / 2f));
    }
}
