/*
 * Runs a picture-guessing word puzzle in Unity's immediate-mode GUI. There is a pack menu, a 5x5
 * level grid for each pack, and a play screen where the player taps tiles from a 14-tile pool to
 * spell the answer under an image. OnGUI picks the screen each frame from the Playing and
 * PuzzleSelection flags. PresetPuzzle fills the answer and pool arrays, AddLetter and ReAddLetter
 * move characters between them, and WinningCondition judges the result. Progress and the two hint
 * counters are kept in PlayerPrefs, and hint packs are bought through Unibill, whose events are
 * credited only while a purchase dialog is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key that records that the rate button was pressed; once it exists, WinMenu stops
    /// offering the rating reward.
    /// </summary>
    private string CurrentVersionsDesignation = "RoadSignsTwo";
    public Texture FirstBackground;
    public Texture SecondBackground;
    /// <summary>
    /// Ordinary wins pick a random clip from every entry except the last; the last clip is kept for
    /// finishing puzzle index 24.
    /// </summary>
    public AudioClip[] WinningSounds = new AudioClip[1];
    public AudioClip[] LosingSounds = new AudioClip[1];
    /// <summary>
    /// Packs in menu order; the selected pack's puzzles array becomes AllPuzzles in PresetPuzzle.
    /// </summary>
    public Pack[] AllPacks = new Pack[1];
    public AudioClip type;
    /// <summary>
    /// Holds the current pack's puzzles. Its 25 entries match the 5x5 level grid and the many
    /// checks against index 24 as the pack's last puzzle.
    /// </summary>
    private Puzzle[] AllPuzzles = new Puzzle[25];
    /// <summary>
    /// Tile pool shown as two rows of seven, indices 0-6 on top and 7-13 below; a space marks an
    /// empty tile.
    /// </summary>
    private char[] cAllLetters = new char[14];
    /// <summary>
    /// Set when a purchase dialog opens and cleared on close or after a credit; onPurchased ignores
    /// events while it is false.
    /// </summary>
    private bool CanUseIAP;
    /// <summary>
    /// Game time after which Update starts the hint-button shake; play actions keep pushing it
    /// forward, so it fires only when the player is idle.
    /// </summary>
    private float nextShake;
    private float lastShake;
    /// <summary>
    /// Peak shake displacement in pixels; each shake moves between 0 and this value.
    /// </summary>
    private float ShakeAmount = 20;
    private List<int> DontRemove = new List<int>();
    /// <summary>
    /// Zero-based index into AllPuzzles, 0 to 24; the level label shows it plus one.
    /// </summary>
    public int CurrentPuzzle;
    public int CurrentPack;
    private int nAnswerCharacters;
    /// <summary>
    /// The answer as characters; a space is a word gap that gets no slot and is never filled.
    /// </summary>
    private char[] cAnswerLetters;
    /// <summary>
    /// Same length as the answer; a space means the slot is still empty.
    /// </summary>
    private char[] cPlayerAnswer;
    /// <summary>
    /// Source of random filler tiles, including the Nordic letters at the end.
    /// </summary>
    public string sAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZØÆÅ";
    private char[] cAlphabet;
    /// <summary>
    /// Tile width that fits seven tiles with 5 px gaps across the screen; for a width of 480,
    /// (475)/7 - 5 = 62, and 7*62 + 8*5 = 474 fits.
    /// </summary>
    private int IconSize;
    /// <summary>
    /// Reveal-letter hints left, stored under "PlusLetters".
    /// </summary>
    public int LetterPowerUps;
    /// <summary>
    /// Bomb hints left, stored under "BombLetters".
    /// </summary>
    public int BombsPowerUps;
    /// <summary>
    /// Vertical offsets for the answer row and the two hint buttons, animated in OnGUI.
    /// </summary>
    private float ShakeOffset = 0;
    private float ShakeOffsetReveal = 0;
    private float ShakeOffsetBomb = 0;
    /// <summary>
    /// Start time of the wrong-answer shake, which OnGUI ends half a second later.
    /// </summary>
    private float time = 0f;
    /// <summary>
    /// Left x of the answer row, computed in PresetPuzzle and recomputed in DisplayAnswer for long
    /// answers.
    /// </summary>
    private float nInputArea;

    public GUIStyle ScreenTop;
    public GUIStyle grey;
    public GUIStyle graybckgr;
    /// <summary>
    /// True while the play screen is shown; OnGUI checks it before PuzzleSelection.
    /// </summary>
    private bool Playing;
    private bool Won;
    private bool BuyingHelp;
    private bool shake;
    private bool PuzzleSelection;
    /// <summary>
    /// While either purchase flag is set, tiles and answer slots are drawn as inert boxes.
    /// </summary>
    private bool BuyLetterPowerUps;
    private bool BuyBombs;
    /// <summary>
    /// Allows one bomb per puzzle; PresetPuzzle sets it again.
    /// </summary>
    private bool LetterBomb;
    /// <summary>
    /// Highest pack index the player may open, mirrored in PlayerPrefs "UnlockedPacks".
    /// </summary>
    private int UnlockedPacks;
    private int LastPackLevels;
    /// <summary>
    /// Ensures that Unibill handlers are subscribed and Initialise is called only once.
    /// </summary>
    private bool IAPStarted;

    public GUIStyle custmtext;
    public GUIStyle button;
    public GUIStyle gPack;
	public GUIStyle gLocked;
    public GUIStyle grey2;
    public GUIStyle button2;
    public GUIStyle back;
    public GUIStyle powerUpStyl;
    public GUIStyle BombStyle;
    public GUIStyle unlocked;
    public GUIStyle locked;
    public GUIStyle currentLevelStyle;

    private bool shakeReveal;
    private bool shakeBomb;
    /// <summary>
    /// Alternates 0 and 1 so startshake raises the reveal and bomb shake flags in turn.
    /// </summary>
    private int shakeTurn;

    public string sWellDone = "WELL DONE";
    public string sNextLevel = "NEXT LEVEL";
    public string sRateApp = "RATE THE APP";
    public string sMoreApps = "MORE APPS";
    public string sMainMenu = "MAIN MENU";
    public string sPlusHelp = "EKSTRA HJELPEMIDDEL";
    public string sRateCustomText = "Evaluer oss og få et ekstra hjelpemiddel";
    public string iOSURL = "https://itunes.apple.com/us/app/gissa-trafikskylten-perfekt/id946185664?l=pl&ls=1&mt=8";
    public string AndroidURL = "https://play.google.com/store/apps/details?id=com.bridarex.guesssignse";
    public string sPack = "Pack ";
    public string sLocked = "LOCKED";
    public string sLevel = "Level ";
    public string sSelectLevel = "SELECT LEVEL";
    public string sClose = "Close";
    public string sHint = "Hints";
    public string sRevealLetter = "REVEAL LETTER";
    public string sRevealBomb = "REVEAL LETTER";
    public string sGetFree = "Get Free";
    public GUIStyle IAPPurcase;
    /// <summary>
    /// Fallback price texts for the five purchase rows, shown until Unibill reports it is
    /// initialised.
    /// </summary>
    public string[] IAPPrices = new string[5];
    public GUIStyle ScreenTopIAP;

    void Start ()
    {
		// Pushes the shake far into the future so no hint button wiggles before a puzzle is
		// prepared.
		nextShake = Time.time + 1e+19f;
        useGUILayout = false;
        IconSize = (Screen.width - 5) / 7 - 5;
        UnlockedPacks = PlayerPrefs.GetInt ("UnlockedPacks");
        LastPackLevels = PlayerPrefs.GetInt ("UnlockedLevels");
        // On first run the inspector values of the two counters are written out and become the
        // starting stock; afterwards the stored values win.
        if (PlayerPrefs.HasKey ("PlusLetters"))
        {
            LetterPowerUps = PlayerPrefs.GetInt ("PlusLetters");
            BombsPowerUps = PlayerPrefs.GetInt ("BombLetters");
        }
        else
        {
            PlayerPrefs.SetInt ("PlusLetters", LetterPowerUps);
            PlayerPrefs.SetInt ("BombLetters", BombsPowerUps);
        }
    }

    /// <summary>
    /// Called after a win to award milestone hints, advance to the next puzzle or pack, and raise
    /// the stored level frontier.
    /// </summary>
    public void SaveAllPrefs ()
    {
        // Bonuses apply only at the frontier (pack not behind the unlocked pack, puzzle at or past
        // the stored level), so replaying solved levels earns nothing.
        if (UnlockedPacks <= CurrentPack && CurrentPuzzle >= PlayerPrefs.GetInt ("UnlockedLevels"))
        {
            // Finishing index 9 (the 10th level) gives one reveal hint, and finishing index 19
            // gives one bomb.
            if (CurrentPuzzle == 9)
                LetterPowerUps++;
            else if (CurrentPuzzle == 19)
                BombsPowerUps++;
        }
        PlayerPrefs.SetInt ("PlusLetters", LetterPowerUps);
        PlayerPrefs.SetInt ("BombLetters", BombsPowerUps);
        // After the last puzzle, move to the next pack, or wrap to pack 0 after the final pack.
        if (CurrentPuzzle == 24)
        {
            if (CurrentPack == AllPacks.Length - 1)
                CurrentPack = 0;
            else
            {
                CurrentPack++;
                // Only raises the stored pack, never lowers it when replaying an older pack.
                if (PlayerPrefs.GetInt ("UnlockedPacks") < CurrentPack)
                    PlayerPrefs.SetInt ("UnlockedPacks", CurrentPack);
            }
            CurrentPuzzle = 0;
        }
        else
            CurrentPuzzle++;
        // Example: at the frontier of pack 2 with stored level 4, winning puzzle 4 moves
        // CurrentPuzzle to 5, which is greater than 4, so 5 is stored.
        if (PlayerPrefs.GetInt ("UnlockedPacks") <= CurrentPack && CurrentPuzzle > PlayerPrefs.GetInt ("UnlockedLevels"))
            PlayerPrefs.SetInt ("UnlockedLevels", CurrentPuzzle);
    }

    /// <summary>
    /// Prepares the current puzzle for play; on its first call it also starts Unibill.
    /// </summary>
    private void PresetPuzzle ()
    {
        if (!IAPStarted)
        {
            // Without the inventory resource the whole game object is disabled and no puzzle is
            // set up.
            if (Resources.Load ("unibillInventory.json") == null)
            {
                Debug.LogError ("You must define your purchasable inventory within the inventory editor!");
                this.gameObject.SetActive (false);
                return;
            }

            Unibiller.onBillerReady += onBillerReady;
            Unibiller.onTransactionsRestored += onTransactionsRestored;
            Unibiller.onPurchaseFailed += onFailed;
            Unibiller.onPurchaseCompleteEvent += onPurchased;
            Unibiller.onPurchaseDeferred += onDeferred;

            // Kick off the initialisation process.
            Unibiller.Initialise();
            IAPStarted = true;
        }

        DontRemove = new List<int>();
        powerUpStyl.fontSize = BombStyle.fontSize = Screen.height/32;
        IAPPurcase.fontSize = Mathf.RoundToInt (Screen.width / 17.5f);

        AllPuzzles = AllPacks [CurrentPack].puzzles;
        // An out-of-range index, for example in a pack with fewer puzzles, falls back to the first
        // puzzle.
        if (CurrentPuzzle > AllPuzzles.Length - 1)
            CurrentPuzzle = 0;
        nAnswerCharacters = AllPuzzles[CurrentPuzzle].Answer.ToCharArray ().Length;
        cPlayerAnswer = new char[nAnswerCharacters];
        cAnswerLetters = AllPuzzles[CurrentPuzzle].Answer.ToCharArray ();
        // Centres the answer row; with width 480, IconSize 62 and 8 characters: 240 - 31*8/1.8 ≈
        // 102.2.
        nInputArea = (Screen.width) / 2 - (IconSize / 2) * nAnswerCharacters / 1.8f;

        cAlphabet = sAlphabet.ToCharArray ();
        
        // The answer's letters fill the first pool tiles and its spaces become random letters, so
        // the pool never starts with gaps. The answer must not be longer than the 14-tile pool.
        for (int i = 0; i < cAnswerLetters.Length; i++)
        {
            if (cAnswerLetters [i] != ' ')
                cAllLetters [i] = cAnswerLetters [i];
            else
                cAllLetters [i] = cAlphabet [UnityEngine.Random.Range (0, cAlphabet.Length)];
            
            cPlayerAnswer[i] = ' ';
        }
        
        // The tiles after the answer get random filler letters.
        for (int j = nAnswerCharacters; j < cAllLetters.Length; j++)
        {
            cAllLetters [j] = cAlphabet [UnityEngine.Random.Range (0, cAlphabet.Length)];
        }
        
        // Shuffles so that the answer letters do not sit at the front of the pool.
        ShuffleArray (cAllLetters);
        
        LetterBomb = true;
        Playing = true;
		nextShake = Time.time + 15f;
    }

    /// <summary>
    /// In-place Fisher-Yates shuffle: each position i swaps with a random index in [i, Length),
    /// because the integer Random.Range excludes its maximum.
    /// </summary>
    private void ShuffleArray (char[] array)
    {
        for (var i = 0; i < array.Length; i++) {
            char item = array [i];
            int rangedValue = UnityEngine.Random.Range (i, array.Length);
            array [i] = array [rangedValue];
            array [rangedValue] = item;
        }
    }

    /// <summary>
    /// Moves pool tile n into the first empty non-gap answer slot and blanks the tile. If the
    /// answer is full, the tile stays.
    /// </summary>
    private void AddLetter (int n)
    {
        for (int i = 0; i < nAnswerCharacters; i++)
        {
            if (cPlayerAnswer [i] == ' ' && cAnswerLetters [i] != ' ')
            {
                cPlayerAnswer [i] = cAllLetters [n];
                cAllLetters [n] = ' ';
                break;
            }
        }
        // Slots fill left to right, so a filled last slot is the signal to judge the answer.
        if (cPlayerAnswer [cPlayerAnswer.Length - 1] != ' ')
            WinningCondition ();
    }

    /// <summary>
    /// Returns the letter in answer slot n to the first empty pool tile; an empty slot or a full
    /// pool leaves everything as it was.
    /// </summary>
    private void ReAddLetter (int n)
    {
        if (cPlayerAnswer [n] == ' ')
            return;
        for (int i = 0; i < cAllLetters.Length; i++)
        {
            if (cAllLetters [i] == ' ')
            {
                cAllLetters [i] = cPlayerAnswer [n];
                cPlayerAnswer [n] = ' ';
                break;
            }
        }
    }

    /// <summary>
    /// Compares the filled answer with the solution as strings. Gap slots hold spaces in both
    /// arrays, so they match.
    /// </summary>
    private void WinningCondition ()
    {
        string playerAnswer = new String (cPlayerAnswer);
        string answer = new String (cAnswerLetters);
        if (String.Compare (playerAnswer, answer) == 0)
        {
            if (CurrentPuzzle != 24)
                AudioSource.PlayClipAtPoint (WinningSounds [UnityEngine.Random.Range (0, WinningSounds.Length - 1)], new Vector3 (0, 0, 0));
            else
            {
                AudioSource.PlayClipAtPoint (WinningSounds [WinningSounds.Length - 1], new Vector3 (0, 0, 0));
                // Finishing the last puzzle of the newest pack unlocks the next pack and resets
                // the stored level to 0; e.g. pack 1 with UnlockedPacks 1 gives 2.
                if (CurrentPack + 1 > UnlockedPacks)
                {
                    UnlockedPacks++;
                    PlayerPrefs.SetInt ("UnlockedLevels", 0);
                }
                PlayerPrefs.SetInt ("UnlockedPacks", UnlockedPacks);
            }
            Won = true;
        }
        else
        {
            // Wrong answer: plays any losing clip and starts the 0.5 s answer-row shake. The
            // letters stay in place for the player to fix.
            AudioSource.PlayClipAtPoint (LosingSounds [UnityEngine.Random.Range (0, LosingSounds.Length)], new Vector3 (0, 0, 0));
            shake = true;
            time = Time.time;
        }
    }
    /// <summary>
    /// SaveAllPrefs must run before PresetPuzzle so that the advanced indices pick the new puzzle;
    /// Won is cleared last to close the overlay.
    /// </summary>
    private void NextLevel ()
    {
        Playing = false;
        SaveAllPrefs ();
        PresetPuzzle ();
        Won = false;
    }

    /// <summary>
    /// Draws the win overlay over the image area with the puzzle's custom text, one optional extra
    /// button and a continue button.
    /// </summary>
    private void WinMenu ()
    {
        custmtext.fontSize = Screen.width / 16;
        GUI.BeginGroup (new Rect (IconSize + 10, Screen.height / 9 + 20, Screen.width - (IconSize + 10) * 2, Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 50));
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), (Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 50)), string.Empty, graybckgr);
        ScreenTop.fontSize = Mathf.RoundToInt((Screen.width)/10.15f);
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), Screen.height / 9), sWellDone, ScreenTop);
        custmtext.wordWrap = true;
        GUI.Label (new Rect (0, Screen.height / 7, Screen.width - (IconSize + 10) * 2, custmtext.fontSize), AllPuzzles [CurrentPuzzle].CustomText, custmtext);
        
        GUIStyle bottomsize = new GUIStyle();
        ScreenTop.fontSize = 25;
        bottomsize.alignment = TextAnchor.LowerCenter;
        bottomsize.normal.textColor = Color.white;
        bottomsize.fontSize = 12;
        GUI.EndGroup ();
        
        GUI.skin.button.fontSize = Screen.width / 16;
        // At every fifth level (index 4, 9, ...) the rating reward is offered until its key
        // exists. The puzzle's text is swapped for the rating message.
        if ((CurrentPuzzle + 1) % 5 == 0 && !PlayerPrefs.HasKey (CurrentVersionsDesignation))
        {
            AllPuzzles [CurrentPuzzle].CustomText = sRateCustomText;
            if (GUI.Button (new Rect (IconSize + 30, 5 + Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 30 - (Screen.height / 16 + 10), (Screen.width - (IconSize + 10) * 2 - 40), Screen.height / 16), sRateApp))
            {
                Application.OpenURL (AndroidURL);
                PlayerPrefs.SetInt (CurrentVersionsDesignation, 1);
                LetterPowerUps++;
                PlayerPrefs.SetInt ("PlusLetters", LetterPowerUps);
            }
        }
        else if (CurrentPuzzle + 1 == 12 || CurrentPuzzle + 1 == 17 || CurrentPuzzle + 1 == 22 || CurrentPuzzle + 1 == 25)
        {
            if (GUI.Button (new Rect (IconSize + 30, 5 + Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 30 - (Screen.height / 16 + 10), (Screen.width - (IconSize + 10) * 2 - 40), Screen.height / 16), sMoreApps))
                Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
        }
        else if (CurrentPuzzle + 1 >= 5 && PlayerPrefs.GetInt ("UnlockedPacks") <= CurrentPack && PlayerPrefs.GetInt ("UnlockedLevels") <= CurrentPuzzle)
        {
            GUI.skin.button.fontSize = Screen.width / 22;
            AdColControl control = FindObjectOfType<AdColControl> ();
            if (AdColony.IsV4VCAvailable (control.AndroidZoneID) && GUI.Button (new Rect (IconSize + 30, 5 + Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 30 - (Screen.height / 16 + 10), (Screen.width - (IconSize + 10) * 2 - 40), Screen.height / 16), sPlusHelp))
            {
                control.PlayV4VCAd (control.AndroidZoneID, false, false);
                // Pressing the video button also continues: index 24 returns to the pack menu,
                // other levels go straight to the next puzzle.
                if (CurrentPuzzle != 24)
                    NextLevel ();
                else
                {
                    Playing = false;
                    PuzzleSelection = false;
                    SaveAllPrefs ();
                    Won = false;
                }
            }
        }

        // On the last puzzle the continue button leads to the pack menu instead of the next level.
        if (CurrentPuzzle != 24)
        {
            if (GUI.Button (new Rect (IconSize + 30, 5 + Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 30, (Screen.width - (IconSize + 10) * 2 - 40), Screen.height / 16), sNextLevel))
                NextLevel ();
        }
        else
        {
            if (GUI.Button (new Rect (IconSize + 30, 5 + Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 30, (Screen.width - (IconSize + 10) * 2 - 40), Screen.height / 16), sMainMenu))
            {
                Playing = false;
                PuzzleSelection = false;
                SaveAllPrefs ();
                Won = false;
            }
        }

        // Resets the shared skin's button font to 0, the default size, so other screens are
        // unaffected.
        GUI.skin.button.fontSize = 0;
    }


    /// <summary>
    /// Draws one pool tile. Blank tiles are skipped, and while a purchase dialog is open tiles are
    /// shown but cannot be clicked. Returns true on a click.
    /// </summary>
    private bool Button (Rect rPosition, char cText)
    {
        if (cText == ' ')
            return false;
        button.fontSize = Screen.width / 10;
        if (!BuyLetterPowerUps   &&   !BuyBombs)
        {
            if (GUI.Button (rPosition, cText.ToString (), button))
            {
				// A tap delays the idle shake; DisplayAnswer then pushes it further to 40 s.
				nextShake = Time.time + 15f;
                AudioSource.PlayClipAtPoint (type, new Vector3 (0, 0, 0));
                return true;
            }
        }
        else
            GUI.Box (rPosition, cText.ToString (), button);
        return false;
    }


    /// <summary>
    /// Stacks one button per pack down the screen; packs up to UnlockedPacks can be opened and the
    /// rest show as locked.
    /// </summary>
    private void MainMenu ()
    {
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
        // Button height: with 4 packs on an 800 px screen, 800/4 - 15 = 185, and pack i starts at
        // 10*i + 185*(i-1).
        int EachButton = Screen.height / AllPacks.Length - 15;
        for (int i = 1; i < AllPacks.Length + 1; i++)
        {
            if (UnlockedPacks >= i - 1)
            {
                if (GUI.Button (new Rect (20, (10) * i + EachButton * (i - 1), (Screen.width - 40), EachButton), sPack + i.ToString (), gPack))
                {
                    CurrentPack = i - 1;
                    PuzzleSelection = true;
                }
            }
            else
                GUI.Box (new Rect (20, 10 * i + EachButton * (i - 1), Screen.width - 40, EachButton), sLocked, gLocked);
        }
    }

    /// <summary>
    /// Draws the answer slots above the two-row tile pool and handles taps on both.
    /// </summary>
    private void DisplayAnswer ()
    {
        float Divider = 2;
        GUI.Box (new Rect (0, Screen.height - (IconSize * 2 + 10) - IconSize / Divider * 2, Screen.width, Screen.height), string.Empty, grey2);

        // Up to 12 characters use slots half a tile wide; longer answers use narrower slots and a
        // recentred row so they fit.
        if (nAnswerCharacters < 13)
            GUI.BeginGroup (new Rect (nInputArea, Screen.height - (IconSize * 2 + 10) - IconSize / Divider * 1.8f + ShakeOffset, Screen.width, Screen.height));
        else
        {
            if (Screen.width < 480)
                nInputArea = Screen.width / 2 - (IconSize / 2.5f) * (nAnswerCharacters) / 1.6f;
            else
                nInputArea = Screen.width / 2 - (IconSize / 2.5f) * (nAnswerCharacters) / 1.8f;
            
            GUI.BeginGroup (new Rect (nInputArea, Screen.height - (IconSize * 2 + 10) - IconSize / Divider * 1.8f + ShakeOffset, Screen.width, Screen.height));
            // Changed after the group is opened, so it affects only slot width and spacing.
            Divider = 2.5f;
        }

        button2.alignment =  TextAnchor.MiddleCenter;
        button2.fontSize = Screen.height / 35;
        for (int i = 0; i < nAnswerCharacters; i++)
        {
            // Gap characters draw nothing, but i still advances, which leaves a visible space.
            if (cAnswerLetters [i] != ' ')
            {
                if (!BuyLetterPowerUps   &&   !BuyBombs)
                {
                    // Tapping a filled slot sends its letter back to the pool.
                    if (GUI.Button (new Rect (i * (IconSize / Divider) + 4 * i, 0, (IconSize / Divider), (IconSize / 1.2f)), cPlayerAnswer [i].ToString (), button2))
                        ReAddLetter (i);
                }
                else
                    GUI.Box (new Rect (i * (IconSize / Divider) + 4 * i, 0, (IconSize / Divider), (IconSize / 1.2f)), cPlayerAnswer [i].ToString (), button2);
            }
        }

        GUI.EndGroup ();
        
        GUI.BeginGroup (new Rect (0, Screen.height - (IconSize * 2 + 10), Screen.width, Screen.height));
        GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty, graybckgr);
        // Top row holds tiles 0-6 and bottom row tiles 7-13, offset by one tile height plus 5 px.
        for (int i = 0; i < 7; i++)
        {

            if (Button (new Rect (i * IconSize + 5 * i + 5, 0, IconSize, IconSize), cAllLetters [i]))
            {
                AddLetter (i);
				// Any tile tap postpones the idle shake by 40 s and stops a running hint-button
				// shake.
				nextShake = Time.time + 40f;
				shakeReveal = false;
				shakeBomb = false;
            }
        }

        for (int i = 0; i < 7; i++)
        {
            if (Button (new Rect (i * IconSize + 5 * i + 5, IconSize + 5, IconSize, IconSize), cAllLetters [i + 7]))
            {
                AddLetter (i + 7);
				nextShake = Time.time + 40f;
				shakeReveal = false;
				shakeBomb = false;
            }
        }
        GUI.EndGroup ();
    }

    /// <summary>
    /// Draws the level title, the pack label and a back button that returns to the level grid.
    /// </summary>
    private void MenuBar ()
    {

        ScreenTop.fontSize = Mathf.RoundToInt( Screen.width / 7.1f);
        GUI.Box (new Rect (0, 0, Screen.width, Screen.height / 9), sLevel + (CurrentPuzzle + 1).ToString (), ScreenTop);
        GUI.skin.label.alignment = TextAnchor.UpperRight;
        GUI.skin.label.fontSize = Screen.width / 16;
        GUI.Label (new Rect (Screen.width - Screen.width / 4, Screen.height / 9 / 2, Screen.width / 4, Screen.height / 9 / 2), (sPack + (1 + CurrentPack).ToString ()));
        GUI.skin.label.fontSize = 0;
        GUI.skin.label.alignment = TextAnchor.UpperLeft;

		if (GUI.Button(new Rect (5,5, (Screen.height/13), (Screen.height/13)), string.Empty, back))
		{
			// Leaving through the back button saves nothing, and the next PresetPuzzle rebuilds
			// the puzzle from scratch.
			Playing = false;
			PuzzleSelection = true;
		}

		ScreenTop.fontSize = 25;
    }

    /// <summary>
    /// Draws the puzzle image, its help text and the two hint buttons, and carries out the hints.
    /// </summary>
    private void DisplayImage ()
    {
        GUIStyle imageStyle = new GUIStyle (GUI.skin.label);
        imageStyle.normal.background = AllPuzzles [CurrentPuzzle].Image;
        int imageWidth = (Screen.width - (IconSize + 10) * 2);
        int imageHeight = (Screen.height - (IconSize * 4 + 20) - Screen.height / 9 - 50);
        GUI.Box (new Rect ( (IconSize + 10), Screen.height / 9 + 20, imageWidth, imageHeight), string.Empty, imageStyle);
        GUI.skin.label.alignment =  TextAnchor.LowerCenter;
        GUI.skin.label.normal.textColor = Color.black;
        GUI.skin.label.fontSize =  Screen.width / 16;
        GUI.Label (new Rect (0, 0, (Screen.width), (Screen.height - IconSize * 3.4f)), AllPuzzles [CurrentPuzzle].HelpText);
		GUI.skin.label.alignment = TextAnchor.UpperRight;
        GUI.skin.label.fontSize = 0;
        GUI.skin.label.normal.textColor = Color.white;
        // Reveal hint: puts the correct letter into a random empty slot and removes one matching
        // tile from the pool.
        if (GUI.Button (new Rect (Screen.width - Mathf.RoundToInt ((Screen.width) / 8.5f), Screen.height / 9 + 20 + ShakeOffsetReveal, Mathf.RoundToInt ((Screen.width) / 8.5f), Mathf.RoundToInt ((Screen.height) / 8.5f)), LetterPowerUps.ToString (), powerUpStyl))
        {
            if (LetterPowerUps > 0)
            {
                List<int> emptySlots = new List<int>();
                for (int i = 0; i < nAnswerCharacters; i++)
                {
                    if (cPlayerAnswer [i] == ' ' && cAnswerLetters [i] != ' ')
                        emptySlots.Add (i);
                }
                // When every slot is filled, no hint is used.
                if (emptySlots.Count == 0)
                    return;
                int nRan = UnityEngine.Random.Range (0, emptySlots.Count);
                cPlayerAnswer [emptySlots [nRan]] = cAnswerLetters [emptySlots [nRan]];
                char revealedLetter = cPlayerAnswer [emptySlots [nRan]];
                // Only the first tile with that letter is blanked; if none is left, because it
                // sits in a wrong slot, the pool stays as it is.
                for (int t = 0; t < cAllLetters.Length; t++)
                {
                    if (revealedLetter == cAllLetters [t])
                    {
                        cAllLetters [t] = ' ';
                        break;
                    }
                }
                if (cPlayerAnswer [nAnswerCharacters - 1] != ' ')
                    WinningCondition ();
                LetterPowerUps--;
                PlayerPrefs.SetInt ("PlusLetters", LetterPowerUps);
            }
            else
            {
                CanUseIAP = true;
                BuyLetterPowerUps = true;
            }
        }

        if (GUI.Button (new Rect (Screen.width - Mathf.RoundToInt ((Screen.width) / 8.5f), Screen.height / 9 + Mathf.RoundToInt ((Screen.height) / 8.5f) * 1.4f + 20 + ShakeOffsetBomb, Mathf.RoundToInt ((Screen.width) / 8.5f), Mathf.RoundToInt ((Screen.height) / 8.5f)), BombsPowerUps.ToString (), BombStyle))
        {
            // Bomb: returns all placed letters, keeps one tile for each answer character, clears
            // the rest, then puts back the letters that were already correct.
            if (LetterBomb)
            {
                if (BombsPowerUps > 0)
                {
                    BombsPowerUps--;
                    PlayerPrefs.SetInt ("BombLetters", BombsPowerUps);
                    List<char> previousAnswer = new List<char>();
                    List<int> keptTiles = new List<int>();
                    for (int i = 0; i < nAnswerCharacters; i++)
                    {
                        previousAnswer.Add (cPlayerAnswer [i]);
                        if (cPlayerAnswer [i] != ' ')
                            ReAddLetter (i);
                    }
                    Debug.Log (previousAnswer [0]);
                    for (int i = 0; i < cAnswerLetters.Length; i++)
                    {
                        for (int t = 0; t < cAllLetters.Length; t++)
                        {
                            // Each answer character claims the first unclaimed pool tile with the
                            // same letter, so repeated letters claim separate tiles.
                            if (cAnswerLetters [i] == cAllLetters [t] && Available (t, keptTiles))
                            {
                                keptTiles.Add (t);
                                break;
                            }
                        }
                    }
                    // Clears every tile not in keptTiles; e.g. keptTiles {2,5} clears tile 0 once
                    // b reaches the last entry. An empty list clears nothing, because the inner
                    // loop never runs.
                    for (int a = 0; a < cAllLetters.Length; a++)
                    {
                        for (int b = 0; b < keptTiles.Count; b++)
                        {
                            if (keptTiles [b] == a)
                                break;
                            
                            else if (b == keptTiles.Count - 1)
                                cAllLetters [a] = ' ';
                        }
                    }
                    // Letters that were right before the bomb go back into their slots, and a
                    // matching tile leaves the pool for each.
                    for (int i = 0; i < previousAnswer.Count; i++)
                    {
                        if (previousAnswer [i] == cAnswerLetters [i])
                        {
                            cPlayerAnswer [i] = cAnswerLetters [i];
                            for (int a = 0; a < cAllLetters.Length; a++)
                            {
                                if (cAllLetters [a] == cAnswerLetters [i])
                                {
                                    cAllLetters [a] = ' ';
                                    break;
                                }
                            }
                        }
                    }
                    LetterBomb = false;
                }
                else
                {
                    CanUseIAP = true;
                    BuyBombs = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only if the tile index has not been claimed yet; a linear scan, fine for at
    /// most 14 tiles.
    /// </summary>
    private bool Available (int tile, List<int> keptTiles)
    {
        for (int a = 0; a < keptTiles.Count; a++)
        {
            if (keptTiles [a] == tile)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Solved levels (below the stored level, or in any pack behind the frontier) get the unlocked
    /// style; the frontier level gets its own style.
    /// </summary>
    private GUIStyle puzzleIcon (int unlockedLevels, int level)
    {
        if (unlockedLevels > level || PlayerPrefs.GetInt ("UnlockedPacks") > CurrentPack)
            return unlocked;
        else
            return currentLevelStyle;
    }

    /// <summary>
    /// Solved levels show no number; the frontier level shows its 1-based number.
    /// </summary>
    private string leveltext (int level)
    {
        if (PlayerPrefs.GetInt ("UnlockedLevels") > level || PlayerPrefs.GetInt ("UnlockedPacks") > CurrentPack)
            return "";
        else
            return (level + 1).ToString ();
    }

    /// <summary>
    /// Draws the 5x5 level grid for CurrentPack with a back button to the pack menu.
    /// </summary>
    private void PuzzleMenu ()
    {
        ScreenTop.fontSize = Mathf.RoundToInt (Screen.width / 12.8f);
        locked.fontSize = currentLevelStyle.fontSize = Mathf.RoundToInt(Screen.width / 10);
        GUI.Box (new Rect (0, 0, Screen.width, Screen.height / 9), sSelectLevel, ScreenTop);
        // These locals hide the field UnlockedPacks and read fresh values from PlayerPrefs each
        // frame.
        int UnlockedPacks = PlayerPrefs.GetInt ("UnlockedPacks");
        int UnlockedLevels = PlayerPrefs.GetInt ("UnlockedLevels");
        IconSize = (Screen.width - 5) / 7 - 5;
        // Left offset of the grid, e.g. (62*5 + 25)/4 = 83 px for a width of 480.
        int gridLeft = (IconSize * 5 + 25) / 4;
		if (GUI.Button(new Rect (5,5, (Screen.height/13), (Screen.height/13)), string.Empty, back))
		{
			PuzzleSelection = false;
		}
        int YPos = Screen.height - Screen.height / 9;
        GUI.BeginGroup (new Rect (gridLeft, YPos - IconSize * 7, Screen.width, Screen.height));
        int t = 0;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Level t can be played if the pack is behind the frontier or t is at most the
                // stored level, so in the frontier pack exactly one unsolved level is open.
                if (UnlockedPacks > CurrentPack || UnlockedLevels >= t)
                {
                    if (GUI.Button (new Rect (j * IconSize + 5 * j, i * IconSize + 5 * i, IconSize, IconSize), leveltext (t), puzzleIcon(UnlockedLevels, t)))
                    {
                        CurrentPuzzle = t;
                        // PresetPuzzle sets Playing, so the next OnGUI shows the puzzle.
                        // PuzzleSelection stays true so that leaving returns to this grid.
                        PresetPuzzle ();
                    }
                }
                else
                    GUI.Box (new Rect (j * IconSize + 5 * j, i * IconSize + 5 * i, IconSize, IconSize), (t + 1).ToString (), locked);
                t++;
            }
        }
        ScreenTop.fontSize = 25;
        GUI.EndGroup ();
    }


    /// <summary>
    /// Raises one hint-button shake flag and flips the turn. Update calls it every frame once the
    /// timer has passed, so both flags can be set within two frames.
    /// </summary>
    private void startshake ()
    {
		if (shakeTurn == 0)
		{
			shakeReveal = true;
			shakeTurn = 1;
		}
		else
		{
			shakeBomb = true;
			shakeTurn = 0;
		}
    }

    void Update()
    {
		if (Time.time > nextShake)
			startshake();
   }

    /// <summary>
    /// Each frame draws one screen: the play screen is checked first, then the level grid, then the
    /// pack menu. After that one shake animation is updated.
    /// </summary>
    void OnGUI ()
    {
        if (Playing)
        {
            // Draw order gives layering: image, answer, bar, then the win overlay and purchase
            // dialogs on top.
            DisplayImage ();
            DisplayAnswer ();
            MenuBar ();
            if (Won)
                WinMenu ();
            if (BuyLetterPowerUps)
                IAPGUIAdd ();
            else if (BuyBombs)
                IAPGUIRemove ();
        }
        else if (PuzzleSelection)
        {
            // Looks up the Background object every frame; the grid clears its texture and the pack
            // menu sets FirstBackground.
            GameObject.Find ("Background").GetComponent<GUITexture> ().texture = null;
            PuzzleMenu ();
        }
        else
        {
            if (!IAPStarted)
                GUI.skin.button.fontStyle = FontStyle.Bold;
            GameObject.Find ("Background").GetComponent<GUITexture> ().texture = FirstBackground;
            MainMenu ();
        }
        if (shake)
        {
            // PingPong over 0.2 s gives 0..1, so the offset swings between 0 and ShakeAmount
            // pixels until the shake ends.
            float amount = Mathf.PingPong (Time.time, 0.2f) / 0.2f;
            ShakeOffset = Mathf.Lerp (0, ShakeAmount, amount);
            if (Time.time > (time + 0.5f))
                shake = false;
        }
		else if (shakeReveal)
		{
			float amount = Mathf.PingPong (Time.time, 0.2f) / 0.2f;
			ShakeOffsetReveal = Mathf.Lerp (0, ShakeAmount, amount);
			// Ends 3 s after the timer fired and rearms it for 6 s later.
			if (Time.time > (nextShake + 3f))
			{
				shakeReveal = false;
				nextShake = Time.time + 6f;
			}
		}
		else if (shakeBomb)
		{
			float amount = Mathf.PingPong (Time.time, 0.2f) / 0.2f;
			ShakeOffsetBomb = Mathf.Lerp (0, ShakeAmount, amount);
			if (Time.time > (nextShake + 3f))
			{
				shakeBomb = false;
				nextShake = Time.time + 6f;
			}
		}
    }

    /// <summary>
    /// Purchase dialog for reveal-letter packs: five paid rows, a free-video row when available,
    /// and Close.
    /// </summary>
    private void IAPGUIAdd ()
    {

        ScreenTopIAP.fontSize = Mathf.RoundToInt (Screen.width / 12.8f);
        // Row height: with height 800 and IconSize 62, (800 - 62 - 98)/7 ≈ 91.4 px.
        float btnHeight = ((Screen.height - IconSize - (Screen.height/9+10))/7);
        GUI.BeginGroup (new Rect (IconSize + 10, 5, (Screen.width - (IconSize + 10) * 2), (Screen.height)));
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), Screen.height / 9 + 60 + btnHeight*6 + btnHeight), string.Empty, graybckgr);
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), (Screen.height / 9)), sRevealLetter, ScreenTopIAP);
        IAPPurcase.contentOffset = new Vector2 (Screen.width / 32, ScreenTopIAP.contentOffset.y);
        if (GUI.Button (new Rect (10, Screen.height / 9, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+6 " + sHint, IAPPurcase))
        {
            // Only starts the purchase; the hints are added in onPurchased.
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.6hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 10 + btnHeight, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+18 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.18hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 20 + btnHeight * 2, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+40 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.40hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 30 + btnHeight * 3, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+100 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.100hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 40 + btnHeight * 4, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+300 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.300hints", "");
        }
        AdColControl control = FindObjectOfType<AdColControl> ();
        // The free video closes the dialog, but no hints are added here.
        if (AdColony.IsV4VCAvailable (control.AndroidZoneID) && GUI.Button(new Rect (10, Screen.height / 9 + 50 + btnHeight * 5, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), sGetFree, IAPPurcase))
        {
            BuyLetterPowerUps = false;
            control.PlayV4VCAd(control.AndroidZoneID, false, false);
        }
        button.fontSize = Screen.width / 16;
        if (GUI.Button (new Rect (10, Screen.height / 9 + 60 + btnHeight * 6, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), sClose, button))
        {
            BuyLetterPowerUps = false;
            CanUseIAP = false;
        }
        GUI.skin.button.fontSize = 0;

        // Draws the price labels inside the same group, so they line up with the five paid rows.
        Prices ();
        GUI.EndGroup ();
    }

    /// <summary>
    /// Purchase dialog for bomb packs: five paid rows and Close, with no free-video row.
    /// </summary>
    private void IAPGUIRemove ()
    {

        ScreenTopIAP.fontSize = Mathf.RoundToInt (Screen.width / 12.8f);
        float btnHeight = ((Screen.height - IconSize - (Screen.height/9+10))/7);
        GUI.BeginGroup (new Rect (IconSize + 10, 20, (Screen.width - (IconSize + 10) * 2), (Screen.height - IconSize)));
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), Screen.height / 9 + 50 + btnHeight*5 + btnHeight), string.Empty, graybckgr);
        GUI.Box (new Rect (0, 0, (Screen.width - (IconSize + 10) * 2), (Screen.height / 9)), sRevealBomb, ScreenTopIAP);
        IAPPurcase.contentOffset = new Vector2 (Screen.width / 32, ScreenTopIAP.contentOffset.y);
        if (GUI.Button (new Rect (10, Screen.height / 9, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+4 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.4hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 10 + btnHeight, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+12 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.12hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 20 + btnHeight * 2, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+30 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.30hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 30 + btnHeight * 3, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+80 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.80hints", "");
        }
        if (GUI.Button (new Rect (10, Screen.height / 9 + 40 + btnHeight * 4, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), "+200 " + sHint, IAPPurcase))
        {
            Unibiller.initiatePurchase ("com.bridarex.guesssignse.200hints", "");
        }
        button.fontSize = Screen.width / 16;
        if (GUI.Button (new Rect (10, Screen.height / 9 + 50 + btnHeight * 5, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), sClose, button))
        {
            BuyBombs = false;
            CanUseIAP = false;
        }
        GUI.skin.button.fontSize = 0;


        Prices ();
        GUI.EndGroup ();
    }

    /// <summary>
    /// Writes a right-aligned price on each of the five purchase rows, then restores the shared
    /// label skin.
    /// </summary>
    private void Prices ()
    {
        float btnHeight = ((Screen.height - IconSize - (Screen.height/9+10))/7);
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        GUI.skin.label.fontSize = IAPPurcase.fontSize;
        GUI.skin.label.contentOffset = new Vector2 (-Screen.width / 32, 0);

        string[] localizedPrices = new string[5];
        string[] keys = new string[] { "4", "12", "30", "80", "200" };
        for (int i = 0; i < 5; i++)
        {
            localizedPrices [i] = IAPPrices [i];
            // Uses Unibill's localised store price once it is initialised, otherwise the fallback
            // text from the inspector.
            if (Unibiller.Initialised)
                localizedPrices [i] = Unibiller.GetPurchasableItemById ("com.bridarex.guesssignse." + keys [i] + "hints").localizedPriceString;
            else
                localizedPrices[i] = IAPPrices[i];

        }
        GUI.Label (new Rect (10, Screen.height / 9, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), localizedPrices [0]);
        GUI.Label (new Rect (10, Screen.height / 9 + 10 + btnHeight, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), localizedPrices [1]);
        GUI.Label (new Rect (10, Screen.height / 9 + 20 + btnHeight * 2, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), localizedPrices [2]);
        GUI.Label (new Rect (10, Screen.height / 9 + 30 + btnHeight * 3, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), localizedPrices [3]);
        GUI.Label (new Rect (10, Screen.height / 9 + 40 + btnHeight * 4, (Screen.width - (IconSize + 10) * 2 - 20), btnHeight), localizedPrices [4]);
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUI.skin.label.fontSize = 0;
        GUI.skin.label.contentOffset = new Vector2 (0, 0);
    }

    /// <summary>
    /// Reduces the screen size by its gcd to find the exact ratio: 1920x1080 reduces by 120 to
    /// 16x9, so portrait and landscape 16:9 both return true.
    /// </summary>
    static public bool isSixteenNineAspect()
    {
        int divisor = gcd (Screen.width, Screen.height);
        int w = Screen.width / divisor;
        int h = Screen.height / divisor;
        if ((w == 9 && h == 16) || (w == 16 && h == 9))
            return true;
        return false;
    }

    /// <summary>
    /// Euclid's algorithm: gcd(1920,1080) goes to (1080,840), (840,240), (240,120), (120,0) and
    /// gives 120.
    /// </summary>
    static public int gcd(int a, int b)
    {
        return b != 0 ? gcd(b, a % b) : a;
    } 

    #region Callbacks
    /// <summary>
    /// Logs the Unibill state and, unless it is CRIPPLED, every item available for purchase.
    /// </summary>
    void onBillerReady(UnibillState state)
    {
        Debug.Log ("onBillerReady:" + state);
        if (state != UnibillState.CRIPPLED)
        {
            Debug.Log ("Available items:");
            foreach (var item in Unibiller.AllPurchasableItems)
            {
                if (item.AvailableToPurchase)
                {
                    Debug.Log (string.Join (" - ",
                                         new[] {
                            item.localizedTitle,
                            item.localizedDescription,
                            item.isoCurrencySymbol,
                            item.priceInLocalCurrency.ToString (),
                            item.localizedPriceString
                        }));
                }
            }
        }
    }

    void onTransactionsRestored(bool success)
    {
        Debug.Log ("Transactions restored.");
    }

    /// <summary>
    /// Logs the purchase, then credits hints only while a purchase dialog has CanUseIAP set. The
    /// item id chooses which counter grows and by how much, and closes the matching dialog.
    /// </summary>
    void onPurchased(Unibill.PurchaseEvent e)
    {
        Debug.Log ("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log ("Receipt: " + e.Receipt);
        Debug.Log (string.Format ("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount (e.PurchasedItem)));
        if (!CanUseIAP)
            return;

        switch (e.PurchasedItem.Id)
        {
            case "com.bridarex.guesssignse.6hints" :
                CanUseIAP = false;
                BuyLetterPowerUps = false;
                LetterPowerUps += 6;
                break;
            case "com.bridarex.guesssignse.18hints":
                CanUseIAP = false;
                BuyLetterPowerUps = false;
                LetterPowerUps += 18;
                break;
            case "com.bridarex.guesssignse.40hints":
                CanUseIAP = false;
                BuyLetterPowerUps = false;
                LetterPowerUps += 40;
                break;
            case "com.bridarex.guesssignse.100hints":
                CanUseIAP = false;
                BuyLetterPowerUps = false;
                LetterPowerUps += 100;
                break;
            case "com.bridarex.guesssignse.300hints":
                CanUseIAP = false;
                BuyLetterPowerUps = false;
                LetterPowerUps += 300;
                break;
            case "com.bridarex.guesssignse.4hints":
                CanUseIAP = false;
                BuyBombs = false;
                BombsPowerUps += 4;
                break;
            case "com.bridarex.guesssignse.12hints":
                CanUseIAP = false;
                BuyBombs = false;
                BombsPowerUps += 12;
                break;
            case "com.bridarex.guesssignse.30hints":
                CanUseIAP = false;
                BuyBombs = false;
                BombsPowerUps += 30;
                break;
            case "com.bridarex.guesssignse.80hints":
                CanUseIAP = false;
                BuyBombs = false;
                BombsPowerUps += 80;
                break;
            case "com.bridarex.guesssignse.200hints":
                CanUseIAP = false;
                BuyBombs = false;
                BombsPowerUps += 200;
                break;
            default:
                Debug.Log ("Something went horribly wrong AGAIN");
                break;
        }

        // Saves both counters after every credited or unknown purchase, so the new stock persists.
        PlayerPrefs.SetInt ("PlusLetters", LetterPowerUps);
        PlayerPrefs.SetInt ("BombLetters", BombsPowerUps);

    }

    /// <summary>
    /// A deferred purchase is only logged; nothing is credited until a completed event arrives.
    /// </summary>
    void onDeferred(PurchasableItem item)
    {
        Debug.Log ("Purchase deferred blud: " + item.Id);
    }

    /// <summary>
    /// A failed purchase is only logged, and the dialog stays open.
    /// </summary>
    void onFailed(Unibill.PurchaseFailedEvent e)
    {
        Debug.Log ("Purchase failed: " + e.PurchasedItem.Id);
        Debug.Log (e.Reason);

    }
    #endregion
}
