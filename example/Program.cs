// The start, doing the host's part that Unity plays: it registers the scenes, loads the first and
// runs the frame loop on commands typed one a line, with a status line after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Float parsing of typed commands and the numbers printed in the status line then use '.'
        // as the decimal point on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // LoadScene only records the index; the scene is built at the start of the next
        // Engine.Step, so this Step is what makes the first status line show the Intro scene.
        SceneManager.LoadScene(0);
        Engine.Step();
        Console.WriteLine(Status());
        string line;
        // ReadLine gives null when input ends, which ends the program; every line read, understood
        // or not, is followed by a status line.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line))
            {
                Console.WriteLine("can't read: " + line);
            }
            Console.WriteLine(Status());
        }
    }

    // Keys held for a number of frames ("W D 30"), a bare number of frames, "mouse X Y", "click",
    // and the Unisave host's part: "submit LEVEL NAME SCORE" and "leaderboard LEVEL SCORE".
    public static bool Run(string line)
    {
        // RemoveEmptyEntries lets words be separated by several spaces; a blank line yields no
        // words and counts as read without running a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        if (words[0] == "mouse" && words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y);
        }
        else if (words[0] == "click" && words.Length == 1)
        {
            Click();
        }
        else if (words[0] == "submit" && words.Length == 4 && float.TryParse(words[3], out float score))
        {
            new LeaderboardFacet().SubmitScore(words[1], words[2], score);
        }
        else if (words[0] == "leaderboard" && words.Length == 3 && float.TryParse(words[2], out float own))
        {
            var board = new LeaderboardFacet().DownloadLeaderboard(words[1], own);
            board.topRecords.ForEach(r => Console.WriteLine($"  {r.name} {r.score}"));
            Console.WriteLine("  position " + board.estimatedPosition);
        }
        else
        {
            // Each word but the last must name a defined KeyCode, else it becomes null and the
            // line is rejected; IsDefined also rejects a bare number such as 99, which
            // Enum.TryParse accepts. For "W D 30" the keys are W and D and frames is 30; for "30"
            // alone no key is held.
            var keys = words.SkipLast(1).Select(w => Enum.TryParse(w, out KeyCode key) && Enum.IsDefined(key) ? key : (KeyCode?)null).ToList();
            if (!int.TryParse(words[^1], out int frames) || frames < 0 || keys.Contains(null))
            {
                return false;
            }
            // Keys go down before the first frame, so GetKeyDown sees them only on that frame;
            // they are held through every frame and released after the last.
            keys.ForEach(k => Input.SetKey(k.Value, true));
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
            keys.ForEach(k => Input.SetKey(k.Value, false));
        }
        return true;
    }

    // The button of what shows; while the fader's image shows, it takes the click.
    static void Click()
    {
        // Shown leaves out inactive objects, so the next-level panel, built inactive, counts only
        // once something activates it.
        var panels = Shown<PanelNextLevel>();
        var ends = Shown<End>();
        // The fader is checked first, so while its image is enabled no button underneath gets the
        // click.
        if (FaderShows())
        {
            Console.WriteLine("the fader takes the click");
        }
        else if (panels.Length > 0)
        {
            panels[0].NextLevel();
        }
        else if (ends.Length > 0)
        {
            ends[0].Restart();
        }
        else
        {
            Console.WriteLine("nothing to click");
        }
    }

    static T[] Shown<T>() where T : Object
    {
        return Object.FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
    }

    static bool FaderShows()
    {
        return FadeToBlack.current != null && FadeToBlack.current.GetComponent<Image>().enabled;
    }

    public static string Status()
    {
        var parts = new List<string> { "scene " + SceneManager.GetActiveScene().name };
        // FindWithTag gives null in scenes without a Player, such as Intro and End, and the player
        // part is then left out.
        var player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            parts.Add($"player {(Vector2)player.transform.position} facing {player.GetComponent<PlayerOrientation>().CurrentOrientation}");
        }
        var game = GameController.Instance;
        if (game != null)
        {
            parts.Add($"devils found {game.FoundDevils} killed {game.KilledDevils} of {game.TotalDevils}");
        }
        foreach (var panel in Shown<ScorePanel>())
        {
            // A null text adds a null part, which string.Join writes as empty; line breaks become
            // spaces so the status stays on one line.
            parts.Add(panel.scoreText.text?.Replace('\n', ' '));
        }
        parts.Add("panel " + (Shown<PanelNextLevel>().Length > 0 ? "shows" : "hidden"));
        parts.Add("fader " + (FaderShows() ? "shows" : "hidden"));
        return string.Join(" | ", parts);
    }
}
