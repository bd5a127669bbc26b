// The start: builds the game's scene as Unity's player loads it, then plays it in the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Clears the scene list first, so loading again starts from an empty scene instead of adding a
    /// second Game beside the old one.
    /// </summary>
    public static Game Load (string puzzlesFile)
    {
        Player.Unload ();
        new GameObject ("Background").AddComponent<GUITexture> ();
        new GameObject ("AdColony").AddComponent<AdColControl> ().AndroidZoneID = "vzRewardedHints";
        Game game = new GameObject ("Game").AddComponent<Game> ();
        game.AllPacks = ReadPacks (puzzlesFile);
        game.WinningSounds = new AudioClip[] { new AudioClip { name = "winning" }, new AudioClip { name = "pack complete" } };
        game.LosingSounds = new AudioClip[] { new AudioClip { name = "losing" } };
        game.type = new AudioClip { name = "type" };
        game.LetterPowerUps = 3;
        game.BombsPowerUps = 3;
        game.IAPPrices = new string[] { "10 kr", "25 kr", "49 kr", "99 kr", "249 kr" };
        game.FirstBackground = new Texture { name = "background" };
        // Gives each public GUIStyle field of Game a style named after that field, so PrintScreen
        // shows which field a control was drawn with.
        foreach (FieldInfo field in typeof (Game).GetFields ())
        {
            if (field.FieldType == typeof (GUIStyle))
                field.SetValue (game, new GUIStyle { name = field.Name });
        }
        return game;
    }

    private static Pack[] ReadPacks (string puzzlesFile)
    {
        // Blocks split by a blank line become packs, and each line of a block becomes a puzzle;
        // lines A, B, a blank line, then C give one pack of two puzzles and one pack of one.
        // Carriage returns are removed first so that Windows line ends split the same way.
        string[] packs = File.ReadAllText (puzzlesFile).Replace ("\r", "").Split ("\n\n", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return packs.Select (pack => new Pack { puzzles = pack.Split ('\n').Select (ReadPuzzle).ToArray () }).ToArray ();
    }

    private static Puzzle ReadPuzzle (string line)
    {
        // A line needs at least three '|'-separated parts, or parts [2] throws; any further parts
        // are dropped.
        string[] parts = line.Split ('|');
        return new Puzzle { Answer = parts [0], HelpText = parts [1], CustomText = parts [2] };
    }

    /// <summary>
    /// Expects the puzzles file path in args [0]. Each turn runs a frame, prints its controls, then
    /// reads one command: quit, wait N, or a button number from the list just printed; any other
    /// input simply starts the next turn.
    /// </summary>
    public static void Main (string[] args)
    {
        Screen.width = 720;
        Screen.height = 1280;
        Load (args [0]);
        while (true)
        {
            Player.Frame ();
            List<DrawnControl> buttons = PrintScreen ();
            string line = Console.ReadLine ();
            if (line == null || line.Trim () == "quit")
                return;
            if (line.StartsWith ("wait ") && int.TryParse (line.Substring (5), out int seconds))
            {
                // The end time is fixed once, so wait 2 runs about 20 frames of 0.1 s each; a zero
                // or negative count runs none.
                for (float end = Time.time + seconds; Time.time < end;)
                    Player.Frame ();
            }
            else if (int.TryParse (line, out int number) && number >= 1 && number <= buttons.Count)
            {
                // Only stores the click; the next frame's OnGUI hands it to the first button drawn
                // there whose rect holds the centre.
                Player.Click (buttons [number - 1].Position.center);
                Player.Frame ();
            }
        }
    }

    private static List<DrawnControl> PrintScreen ()
    {
        List<DrawnControl> buttons = new List<DrawnControl> ();
        Console.WriteLine ("---- " + Time.time.ToString ("0.0") + " s");
        foreach (DrawnControl control in GUI.Controls)
        {
            if (control.Kind == "Button")
            {
                buttons.Add (control);
                Console.WriteLine ("[" + buttons.Count + "] " + control.Text + " <" + control.Style + ">");
            }
            else if (control.Text != "")
                Console.WriteLine ("    " + control.Text + " <" + control.Style + ">");
        }
        Console.Write ("> ");
        return buttons;
    }
}
