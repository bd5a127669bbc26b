/*
 * Every test starts from a constructor that clears PlayerPrefs, resets the biller, fixes a 720 by
 * 1280 screen and sends console output and errors to this instance's writers, so assertions can
 * read printed sounds, URLs and billing messages. Helpers find drawn controls in GUI.Controls by
 * text, style and kind, click their centre, run frames and then require that no exception was
 * printed. Puzzle answers are read from the loaded game, so no test hard-codes a word. Tests run
 * one at a time because they share static PlayerPrefs, Unibiller, Screen and Console state and one
 * of them renames the Resources folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Starts the game through the start's scene, runs its frames through the engine stand-in,
// clicks the buttons it draws and reads what it draws, prints and saves.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these writers hold only the current test's
    /// prints.
    /// </summary>
    private StringWriter output = new StringWriter ();
    private StringWriter errors = new StringWriter ();
    private Game game;

    public GameTests ()
    {
        PlayerPrefs.DeleteAll ();
        Unibiller.Reset ();
        Screen.width = 720;
        Screen.height = 1280;
        Console.SetOut (output);
        Console.SetError (errors);
    }

    /// <summary>
    /// Reads the current pack and puzzle indexes, so it gives the answer of whatever level
    /// StartLevel or NEXT LEVEL last opened.
    /// </summary>
    private string Answer
    {
        get { return game.AllPacks [game.CurrentPack].puzzles [game.CurrentPuzzle].Answer; }
    }

    /// <summary>
    /// Each call loads the game anew, so only PlayerPrefs carries state between calls; one frame
    /// fills GUI.Controls with the first menu.
    /// </summary>
    private void Load ()
    {
        game = Scene.Load (Path.Combine (AppContext.BaseDirectory, "puzzles.txt"));
        Player.Frame ();
    }

    private bool Shows (string text, string style = null)
    {
        return GUI.Controls.Any (c => c.Text == text && (style == null || c.Style == style));
    }

    /// <summary>
    /// A null text or style matches any; First throws when nothing matches, which fails the test.
    /// </summary>
    private void Click (string text, string style = null)
    {
        Click (GUI.Controls.First (c => c.Kind == "Button" && (text == null || c.Text == text) && (style == null || c.Style == style)));
    }

    /// <summary>
    /// Two frames run after the click before callers read GUI.Controls again, and every click
    /// checks the error stream for "Exception".
    /// </summary>
    private void Click (DrawnControl button)
    {
        Player.Click (button.Position.center);
        Player.Frame ();
        Player.Frame ();
        Assert.DoesNotContain ("Exception", errors.ToString ());
    }

    /// <summary>
    /// Only open levels are buttons, so level is the 1-based position among them: with
    /// UnlockedLevels 9, level 10 picks the tenth button.
    /// </summary>
    private void StartLevel (int pack, int level)
    {
        Load ();
        Click ("Pack " + pack);
        Click (GUI.Controls.Where (c => c.Kind == "Button" && c.Style != "back").ElementAt (level - 1));
    }

    /// <summary>
    /// Spaces are dropped and each letter clicks the first tile showing it.
    /// </summary>
    private void Spell (string letters)
    {
        foreach (char letter in letters.Replace (" ", ""))
            Click (letter.ToString (), "button");
    }

    private string Tiles ()
    {
        return string.Concat (GUI.Controls.Where (c => c.Style == "button" && c.Text.Length == 1).Select (c => c.Text));
    }

    /// <summary>
    /// Empty slots read as a space, so the string keeps one character per answer position.
    /// </summary>
    private string Slots ()
    {
        return string.Concat (GUI.Controls.Where (c => c.Style == "button2").Select (c => c.Text));
    }

    /// <summary>
    /// Drops spaces and sorts, so two strings compare as multisets of letters regardless of
    /// position.
    /// </summary>
    private static string Sorted (string letters)
    {
        return new string (letters.Where (c => c != ' ').OrderBy (c => c).ToArray ());
    }

    [Fact]
    public void MainMenuOpensThePacksThatAreUnlocked ()
    {
        // With cleared PlayerPrefs the first load leaves three of each power-up.
        Load ();
        Assert.True (Shows ("Pack 1") && Shows ("LOCKED"));
        Assert.Equal (3, PlayerPrefs.GetInt ("PlusLetters"));
        Assert.Equal (3, PlayerPrefs.GetInt ("BombLetters"));

        // UnlockedPacks 1 opens the second pack, and the saved plus-letter count shows on its
        // power-up button.
        PlayerPrefs.SetInt ("UnlockedPacks", 1);
        PlayerPrefs.SetInt ("PlusLetters", 7);
        StartLevel (2, 1);
        Assert.True (Shows ("7", "powerUpStyl"));
    }

    [Fact]
    public void LevelSelectionOpensTheFirstLevelOnly ()
    {
        Load ();
        Click ("Pack 1");
        Assert.True (Shows ("SELECT LEVEL"));
        // One open level and 24 locked ones make 25 levels per pack.
        Assert.Equal (new[] { "1" }, GUI.Controls.Where (c => c.Kind == "Button" && c.Style != "back").Select (c => c.Text));
        Assert.Equal (24, GUI.Controls.Count (c => c.Style == "locked"));
        Click (null, "back");
        Assert.True (Shows ("Pack 1", "gPack"));
    }

    [Fact]
    public void SpellingTheAnswerInOrderWins ()
    {
        StartLevel (1, 1);
        string answer = Answer;
        // A tile moves into the first slot, and clicking that slot sends it back, leaving all 14
        // tiles.
        Click (answer.Substring (0, 1), "button");
        Assert.Equal (answer [0], Slots () [0]);
        Click (answer.Substring (0, 1), "button2");
        Assert.Equal (' ', Slots () [0]);
        Assert.Equal (14, Tiles ().Length);

        // Filling every slot with the letters in reverse order plays the losing sound and shows no
        // win text.
        Spell (new string (answer.Reverse ().ToArray ()));
        Assert.Contains ("Sound: losing", output.ToString ());
        Assert.False (Shows ("WELL DONE"));

        StartLevel (1, 1);
        Spell (answer);
        Assert.Contains ("Sound: winning", output.ToString ());
        Assert.True (Shows ("WELL DONE") && Shows (game.AllPacks [0].puzzles [0].CustomText));
    }

    [Fact]
    public void CompletedLevelsAreSavedAndRewarded ()
    {
        StartLevel (1, 1);
        Spell (Answer);
        Click ("NEXT LEVEL");
        Assert.True (Shows ("Level 2"));
        Assert.Equal (1, PlayerPrefs.GetInt ("UnlockedLevels"));

        // Completing level 10 raises the plus letters from 3 to 4.
        PlayerPrefs.SetInt ("UnlockedLevels", 9);
        StartLevel (1, 10);
        Spell (Answer);
        Click ("NEXT LEVEL");
        Assert.Equal (4, PlayerPrefs.GetInt ("PlusLetters"));

        // Level 10 left UnlockedLevels at 10; replaying level 1 does not lower it.
        StartLevel (1, 1);
        Spell (Answer);
        Click ("NEXT LEVEL");
        Assert.Equal (10, PlayerPrefs.GetInt ("UnlockedLevels"));

        // Completing level 20 raises the bomb letters from 3 to 4.
        PlayerPrefs.SetInt ("UnlockedLevels", 19);
        StartLevel (1, 20);
        Spell (Answer);
        Click ("NEXT LEVEL");
        Assert.Equal (4, PlayerPrefs.GetInt ("BombLetters"));

        // The pack's 25th level plays the pack sound, opens the next pack and sets UnlockedLevels
        // back to 0.
        PlayerPrefs.SetInt ("UnlockedLevels", 24);
        StartLevel (1, 25);
        Spell (Answer);
        Assert.Contains ("Sound: pack complete", output.ToString ());
        Click ("MAIN MENU");
        Assert.True (Shows ("Pack 2", "gPack"));
        Assert.Equal (0, PlayerPrefs.GetInt ("UnlockedLevels"));

        PlayerPrefs.SetInt ("UnlockedLevels", 24);
        StartLevel (1, 25);
        Spell (Answer);
        Click ("MAIN MENU");
        Assert.Equal (24, PlayerPrefs.GetInt ("UnlockedLevels"));

        // Completing the second pack's last level returns to pack index 0 with UnlockedLevels 0.
        StartLevel (2, 25);
        Spell (Answer);
        Click ("MAIN MENU");
        Assert.Equal (0, game.CurrentPack);
        Assert.Equal (0, PlayerPrefs.GetInt ("UnlockedLevels"));
    }

    [Fact]
    public void RevealLetterFillsASlotOrOpensTheHintShop ()
    {
        StartLevel (1, 1);
        string answer = Answer;
        string tiles = Tiles ();
        Click (null, "powerUpStyl");
        string slots = Slots ();
        // Exactly one slot fills, with the answer's letter for that position, and tiles plus slots
        // keep the same letters; one plus letter is spent.
        int revealed = Assert.Single (Enumerable.Range (0, slots.Length), i => slots [i] != ' ');
        Assert.Equal (answer [revealed], slots [revealed]);
        Assert.Equal (Sorted (tiles), Sorted (Tiles () + slots));
        Assert.Equal (2, PlayerPrefs.GetInt ("PlusLetters"));

        // Filling every remaining slot leaves reveal nothing to do, and it spends nothing.
        Spell (new string (Tiles ().Where (c => c != ' ').Take (answer.Length - 1).ToArray ()));
        Click (null, "powerUpStyl");
        Assert.Equal (2, PlayerPrefs.GetInt ("PlusLetters"));

        PlayerPrefs.SetInt ("PlusLetters", 20);
        StartLevel (1, 1);
        Spell (answer.Substring (0, answer.Length - 2));
        Click (null, "powerUpStyl");
        // Reveal may fill either of the two open slots; while the last stays empty, the loop
        // empties a slot holding the second-to-last letter and reveals again, at most 19 times so
        // 20 hints suffice.
        for (int i = 0; i < 19 && Slots ().EndsWith (" "); i++)
        {
            Click (answer.Substring (answer.Length - 2, 1), "button2");
            Click (null, "powerUpStyl");
        }
        Assert.Equal (answer [answer.Length - 1], Slots () [answer.Length - 1]);

        PlayerPrefs.SetInt ("PlusLetters", 0);
        StartLevel (1, 1);
        // With no plus letters the button shows 0 and opens the hint shop.
        Click ("0", "powerUpStyl");
        Assert.True (Shows ("+6 Hints") && Shows ("+300 Hints") && Shows ("Close"));
    }

    [Fact]
    public void LetterBombLeavesOnlyTheAnswersLetters ()
    {
        StartLevel (1, 1);
        string answer = Answer;
        // One right letter goes in the first slot and one letter not in the answer in the second;
        // the bomb clears the wrong one and leaves exactly the answer's other letters as tiles.
        Click (answer.Substring (0, 1), "button");
        Click (Tiles ().First (t => !answer.Contains (t)).ToString (), "button");
        Click (null, "BombStyle");
        Assert.Equal (answer [0] + new string (' ', answer.Length - 1), Slots ());
        Assert.Equal (Sorted (answer.Substring (1)), Sorted (Tiles ()));
        Assert.Equal (2, PlayerPrefs.GetInt ("BombLetters"));

        // A second bomb changes nothing and costs nothing.
        string tiles = Tiles ();
        Click (null, "BombStyle");
        Assert.Equal (tiles, Tiles ());
        Assert.Equal (2, PlayerPrefs.GetInt ("BombLetters"));

        PlayerPrefs.SetInt ("BombLetters", 0);
        StartLevel (1, 1);
        Click ("0", "BombStyle");
        Assert.True (Shows ("+4 Hints"));
    }

    [Fact]
    public void ShopsSellOnlyWhatIsPaid ()
    {
        PlayerPrefs.SetInt ("PlusLetters", 0);
        PlayerPrefs.SetInt ("BombLetters", 0);
        StartLevel (1, 1);
        Spell (Answer);
        Click ("NEXT LEVEL");
        // After two loads and a level change the biller has reported ready once.
        Assert.Single (Regex.Matches (output.ToString (), "onBillerReady"));

        Click ("0", "powerUpStyl");
        // Prices come from the inventory through the biller's invariant-culture formatting;
        // decimal keeps its parsed scale, so each price must carry two decimals to print as 10.00.
        Assert.Equal (new[] { "10.00 NOK", "25.00 NOK", "49.00 NOK", "99.00 NOK", "249.00 NOK" }, GUI.Controls.Where (c => c.Kind == "Label" && c.Text.EndsWith (" NOK")).Select (c => c.Text));
        // Unpaid, the purchase fails, the count stays 0 and the shop stays open.
        Click ("+6 Hints");
        Assert.Contains ("Purchase failed: com.bridarex.guesssignse.6hints", output.ToString ());
        Assert.Equal (0, PlayerPrefs.GetInt ("PlusLetters"));
        Assert.True (Shows ("+6 Hints"));

        // Paid, six plus letters are added and the shop closes.
        Unibiller.AcceptsPayment = true;
        Click ("+6 Hints");
        Assert.Equal (6, PlayerPrefs.GetInt ("PlusLetters"));
        Assert.True (Shows ("6", "powerUpStyl") && !Shows ("+6 Hints"));

        Click ("0", "BombStyle");
        Click ("Close");
        Assert.False (Shows ("+4 Hints"));
    }

    [Fact]
    public void WinMenuOffersRatingMoreAppsAndAVideo ()
    {
        // Winning level 5 offers rating; rating opens the store page, adds one plus letter and
        // removes the offer.
        PlayerPrefs.SetInt ("UnlockedLevels", 4);
        StartLevel (1, 5);
        Spell (Answer);
        Click ("RATE THE APP");
        Assert.Contains ("Opens " + game.AndroidURL, output.ToString ());
        Assert.Equal (4, PlayerPrefs.GetInt ("PlusLetters"));
        Assert.False (Shows ("RATE THE APP"));

        PlayerPrefs.SetInt ("UnlockedLevels", 11);
        StartLevel (1, 12);
        Spell (Answer);
        Click ("MORE APPS");
        Assert.Contains ("Opens https://play.google.com/store/apps/developer?id=", output.ToString ());

        // Winning level 6 offers a rewarded video; after it plays the next level is shown.
        PlayerPrefs.SetInt ("UnlockedLevels", 5);
        StartLevel (1, 6);
        Spell (Answer);
        Click ("EKSTRA HJELPEMIDDEL");
        Assert.Contains ("AdColony: a rewarded video played in zone vzRewardedHints", output.ToString ());
        Assert.True (Shows ("Level 7"));
    }

    [Fact]
    public void SixteenNineAspectIsRecognised ()
    {
        // These sizes hold only for this test, since the constructor sets 720 by 1280 again.
        Screen.width = 1080;
        Screen.height = 1920;
        Assert.True (Game.isSixteenNineAspect ());
        Screen.width = 800;
        Screen.height = 600;
        Assert.False (Game.isSixteenNineAspect ());
    }

    [Fact]
    public void WithoutTheBillingInventoryTheGameSwitchesOff ()
    {
        string resources = Path.Combine (AppContext.BaseDirectory, "Resources");
        // Without the folder the billing inventory cannot load; the game then prints an error and
        // draws nothing, and finally restores the folder for the other tests.
        Directory.Move (resources, resources + ".off");
        try
        {
            StartLevel (1, 1);
            Assert.Contains ("You must define your purchasable inventory", errors.ToString ());
            Assert.Empty (GUI.Controls);
        }
        finally
        {
            Directory.Move (resources + ".off", resources);
        }
    }
}
