// The player's commands: show what the loaded scenes show, click a button, let game time pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Returned by command for any line it cannot match, an empty line included, and printed once
    /// by Program before the first command is read.
    /// </summary>
    public const string help = "commands: show | click NAME | wait SECONDS | quit\n";

    /// <summary>
    /// The data path is set before the scenes are registered and the first one is loaded, so
    /// scripts that build paths from Application.persistentDataPath in their Start see the folder
    /// that was passed in.
    /// </summary>
    public static void start(string dataPath)
    {
        Engine.reset();
        Application.persistentDataPath = dataPath;
        Scenes.register();
        SceneManager.LoadScene("startScence");
        // The menu as a player first sees it, once its one-second energy timer has run.
        wait(2);
    }

    public static string command(string line)
    {
        // Splits into at most two words, so the name after click keeps its inner spaces: "click
        // play again" gives "click" and "play again". An empty line yields no words,
        // FirstOrDefault gives null, and that falls to the help text.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "show":
                return show();
            case "click" when words.Length == 2:
                return click(words[1]);
            // Parsed with the invariant culture so "0.5" reads as half a second whatever the
            // machine's locale. A value that does not parse falls through to the help text.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                wait(seconds);
                return "";
            default:
                return help;
        }
    }

    // Runs the Starts still due, then a button's onClick, then one frame, in which the loads it asked for take place.
    public static string click(string name)
    {
        // Only buttons active in the hierarchy count, so a button under an inactive panel, such as
        // those of the win group before it shows, reports "no button". When several match, the
        // last in Engine.objects is used.
        GameObject target = Engine.objects.LastOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<Button>() != null);
        if (target == null)
        {
            return "no button " + name + "\n";
        }
        Engine.runStarts();
        try
        {
            target.GetComponent<Button>().onClick.Invoke();
        }
        catch (Exception e)
        {
            // A handler that throws is logged and the frame still runs, so scene loads it asked
            // for before the throw still take place.
            Debug.Log(e);
        }
        Engine.frame();
        return "";
    }

    public static void wait(float seconds)
    {
        // Assumes 30 frames a second: wait(2) runs 60 frames and wait(0.5) runs 15. A value under
        // about 0.017 seconds rounds to no frames at all.
        for (int i = 0; i < Math.Round(seconds * 30); i++)
        {
            Engine.frame();
        }
    }

    public static string show()
    {
        StringBuilder output = new StringBuilder();
        // Distinct lists a scene once even when it was loaded more than once. Roots are matched by
        // scene name, so objects from two copies print under that one heading.
        foreach (string scene in Engine.loaded.Distinct())
        {
            output.AppendLine(scene);
            foreach (GameObject root in Engine.objects.Where(o => o.scene == scene && o.transform.parent == null))
            {
                describe(root, 1, output);
            }
        }
        return output.ToString();
    }

    private static void describe(GameObject gameObject, int depth, StringBuilder output)
    {
        // Returning before the child loop hides the whole subtree of an inactive object, not just
        // the object itself.
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Two spaces per level. Roots come in at depth 1, so they sit two spaces under their
        // scene's name.
        List<string> parts = new List<string> { new string(' ', depth * 2) + gameObject.name };
        if (gameObject.tag != "Untagged")
        {
            parts.Add("#" + gameObject.tag);
        }
        Text text = gameObject.GetComponent<Text>();
        if (text != null)
        {
            // Line breaks in the text are escaped so that each object stays on a single output
            // line.
            parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
        }
        Image image = gameObject.GetComponent<Image>();
        if (image?.sprite != null)
        {
            parts.Add("image=" + image.sprite.name);
        }
        // When there is no Image the lifted comparison is null < 1, which is false, so no fill
        // part is added. A full bar at 1 is left out as well.
        if (image?.fillAmount < 1)
        {
            parts.Add(string.Format(CultureInfo.InvariantCulture, "fill={0:0.00}", image.fillAmount));
        }
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite?.sprite != null)
        {
            parts.Add("sprite=" + sprite.sprite.name);
        }
        MiniPlayer player = gameObject.GetComponent<MiniPlayer>();
        if (player != null)
        {
            // "(you)" depends only on the head sprite being active, and the side only on Result.
            parts.Add(player.Title + (player.HeadSprite.gameObject.activeSelf ? " (you)" : "") + (player.Result ? " TRUE side" : " FALSE side"));
        }
        // A position is printed only for objects with a Collider2D: the players and the hazards.
        if (gameObject.GetComponent<Collider2D>() != null)
        {
            parts.Add("at " + gameObject.transform.position);
        }
        LineRenderer line = gameObject.GetComponent<LineRenderer>();
        if (line != null)
        {
            parts.Add("line " + string.Join(" - ", line.positions.Select(p => p.ToString())));
        }
        if (gameObject.GetComponent<AudioSource>()?.isPlaying == true)
        {
            parts.Add("sound playing");
        }
        if (gameObject.GetComponent<Button>() != null)
        {
            parts.Add("[button]");
        }
        output.AppendLine(string.Join(" ", parts));
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            describe(gameObject.transform.GetChild(i).gameObject, depth + 1, output);
        }
    }
}
