/*
 * Runs the front menu as a state machine keyed by strings in GameScript.gState. On each OnGUI pass
 * it rebuilds the choices for the current state and acts on the button picked on an earlier pass.
 * It then draws the message panel and buttons and stores any new click in pButChosen. Start has to
 * run first: it loads the saved nickname, sets the state to Splash and gives pChoices the empty
 * array that the layout maths reads. On Android, lite mode locks some birds, worlds and rooms. The
 * static string helpers are also used by the game-over screen for nickname trimming and substring
 * tests.
 */
using UnityEngine;

public class FrontMenuScript : MonoBehaviour
{
/// <summary>
/// Start sets this to false. When it is true on Android, a Full Version choice appears and some
/// birds, worlds and rooms are drawn locked.
/// </summary>
public static bool gLite;
public GUISkin gGUISkin;
public Texture gCover;
public Texture gTextBack;
public Texture gMelvatro;
public Texture gTitle;
public Texture gLiteTex;
/// <summary>
/// Label of the button clicked on the last OnGUI pass, or "Null". The switch in the following pass
/// acts on it, and on Android the Escape key writes "Back" here.
/// </summary>
private string pButChosen;
private string pInputText;
/// <summary>
/// pChoices and pAllowed are parallel arrays and are rebuilt together. When pAllowed[i] is false,
/// choice i is drawn as a locked label instead of a button.
/// </summary>
private string[] pChoices;
private bool[] pAllowed;
/// <summary>
/// Index of the first room listed on the room screen, kept between 0 and 14 by the arrow buttons.
/// Because it is static, it keeps its value when the menu object is recreated.
/// </summary>
private static int pRoomIndex;
public static bool gAndroid = false;
void Start()
{
    // The same key is read and written by GameOverScript, so both screens share one saved
    // nickname.
    if (PlayerPrefs.HasKey("FlyLikeABirdName"))
    {
        pInputText = PlayerPrefs.GetString("FlyLikeABirdName");
    }
    GameScript.gState = "Splash";
    GameScript.gGUISkin = gGUISkin;
    // The first OnGUI pass reads pChoices.Length before any state assigns choices, so it must not
    // be null.
    pChoices = new string[0];
    // GUI.TextArea in the nickname state receives this value and needs a non-null string.
    if (pInputText == null) pInputText = string.Empty;

    // GameOverScript also reads gAndroid, so its value here decides platform behaviour on both
    // screens.
    gAndroid = Application.platform == RuntimePlatform.Android;
    gLite = false;

    if (gAndroid)
    {
        Screen.sleepTimeout = 0;
    }

    string tURL = Application.absoluteURL;
    string tKey = "melvatro.com";

    // ContainsString is case-sensitive. When the page address lacks the key, and the build is
    // neither the Windows editor nor Android, a browser page is opened while the menu keeps
    // running.
    if (!ContainsString(tURL, tKey) && Application.platform != RuntimePlatform.WindowsEditor && !gAndroid)
    {
        Application.OpenURL("http://www.melvatro.com/games.php");
    }
}
void Update()
{
    // On Android the Escape key is the hardware back button. It quits from the title; OnGUI takes
    // it back one screen elsewhere.
    if (Input.GetKey(KeyCode.Escape) && gAndroid && GameScript.gState == "Splash")
    {
        Application.Quit();
    }
}
void OnGUI()
{
    GUI.skin = gGUISkin;
    int tWidth = Screen.width;
    int tHeight = Screen.height;

    // Draw order matters: the cover fills the screen, the logo is a square 15% of the height tall
    // in the bottom-left corner, and the title is drawn over the top-left 80%.
    GUI.DrawTexture(new Rect(0, 0, tWidth, tHeight), gCover);
    GUI.DrawTexture(new Rect(0, tHeight * 0.85f, tHeight * 0.15f, tHeight * 0.15f), gMelvatro);
    GUI.DrawTexture(new Rect(0, 0, tWidth * 0.8f, tHeight * 0.8f), gTitle);

    if (gAndroid && gLite)
    {
        GUI.DrawTexture(new Rect(tWidth * 0.4f, tHeight * 0.15f, tWidth * 0.1f, tHeight * 0.1f), gLiteTex);
    }

    GUI.Label(new Rect(Screen.width - 100, 0, 100, 30), "Beta 2.77");

    string tMessage = "\n";
    int tY = 20;
    int tTextY = 32;
    int tChoiceWidth = 256;
    int tBorder = 10;
    // Left edge of the right-hand panel. For example, on a 1024-wide screen it is 1024 - 256 - 10
    // = 758.
    int tBanner = Screen.width - tChoiceWidth - tBorder;
    // This uses the choice count from the previous pass, because the switch below reassigns
    // pChoices. With 5 choices on a 600-high screen the first button sits at 600 - 10 - 160 = 430,
    // and the buttons stack down to the border.
    int tChoiceTop = Screen.height - tBorder - (pChoices.Length * tTextY);

    switch (GameScript.gState)
    {
        case "Splash":
            {
                tMessage += "Welcome to Fly like a bird3\n\nWhat would you like to do?";
                tY += 60;
                

                // The Splash choices are rebuilt on every pass. Options appears only off Android,
                // and Quit and Full Version only on Android.
                if (gAndroid)
                {
                    if (!gLite)
                    {
                        pChoices = new string[] { "Single-player", "Multi-player", "Instructions", "More games", "Quit" };
                        pAllowed = new bool[] { true, true, true, true, true };
                    }
                    else
                    {
                        pChoices = new string[] { "Single-player", "Multi-player", "Instructions", "Full Version", "More games", "Quit" };
                        pAllowed = new bool[] { true, true, true, true, true, true };
                    }

                }
                else
                {
                    pChoices = new string[] { "Single-player", "Multi-player", "Instructions", "Options", "More games" };
                    pAllowed = new bool[] { true, true, true, true, true };
                }

               // Each test compares against the click from the previous pass. The labels are all
               // different, so at most one branch runs.
               if (pButChosen == "Single-player") 
               {
                    GameScript.gState = "Choose bird";
                    GameScript.gMultiPlayer = false;
                }
                if (pButChosen == "Multi-player") 
                {
                    GameScript.gState = "Choose bird";
                    GameScript.gMultiPlayer = true;
                }
                if (pButChosen == "Instructions") 
                {
                    GameScript.gState = "Instructions";
                }
                if (pButChosen == "Options") 
                {
                    GameScript.gState = "Options";
                }
                if (pButChosen == "Full Version")
                {
                    GameScript.gState = "Full Version";
                }
                if (pButChosen == "More games")
                {
                    if (gAndroid)
                    {
                        Application.OpenURL("http://market.android.com/search?q=melvatro");
                    }
                    else
                    {
                        Application.OpenURL("http://www.melvatro.com/");
                    }
                }
                if (pButChosen == "Quit") 
                {
                    Application.Quit();
                }



            } break;
        case "Instructions":
            {
                if (gAndroid) 
                {
                    tMessage += "Use the dial to control your bird\n\n";
                    tMessage += "Pull back to gain altitude or take off\n\n";
                    tMessage += "Tap left hand side to poo/nest/egg \n\n";
                    tMessage += "You need twigs to build nests\n\n";
                    tMessage += "Tap Chat button to chat.\n\n";                                                           
                    tMessage += "Get food, or you'll run out of poo\n\n";
                    tMessage += "Don't bang into anything to fast, this will hurt you\n\n";
                    tMessage += "Don't let people catch you, this will hurt you\n\n";

                }
                else
                {
                    tMessage += "Directional keys to control your bird\n\n";
                    tMessage += "Pull back to gain altitude or take off\n\n";
                    tMessage += "Space to poo/nest/egg \n\n";
                    tMessage += "You need twigs to build nests\n\n";
                    tMessage += "Tab to chat\n\n";
                    tMessage += "Get food or you'll run out of poo\n\n";
                    tMessage += "Don't bang into anything to fast, this will hurt you\n\n";
                    tMessage += "Don't let people catch you, this will hurt you\n\n";
                }

                // tY is the height reserved for the message above the buttons, so longer text
                // needs a larger value.
                tY += 300;
                pAllowed = new bool[] { true };
                pChoices = new string[] { "Back" };
                if (pButChosen == "Back") GameScript.gState = "Splash";
            } break;
        case "Options":
            {

                pChoices = new string[] { "Resolution", "Quality", "Back" };
                pAllowed = new bool[] { true, true, true };
                tMessage += "Use These settings to balance\n looks and speed\n";


                tY += 60;
                if (pButChosen == "Resolution") 
                {
                    GameScript.gState = "Resolution";
                }
                else if (pButChosen == "Quality")
                {
                    GameScript.gState = "Quality";
                }
                else if (pButChosen == "Back") 
                {
                    GameScript.gState = "Splash";
                }
            } break;
        case "Resolution":
            {
                tMessage += "Important:\n";
                tMessage += "Not for Internet Explorer users.";                
                tY += 60;
                pChoices = new string[] { "640x480", "800x600", "1024x768", "Back" };
                pAllowed = new bool[] { true, true, true, true };


                // Each resolution choice switches to that fullscreen size and returns to Options.
                // A label not offered in pChoices can never be the chosen button.
                switch (pButChosen)
                {
                    case "640x480":
                        Screen.SetResolution(640, 480, true);
                        GameScript.gState = "Options";
                        break;
                    case "800x600":
                        Screen.SetResolution(800, 600, true);
                        GameScript.gState = "Options";
                        break;
                    case "1024x768":
                        Screen.SetResolution(1024, 768, true);
                        GameScript.gState = "Options";
                        break;
                    case "1200x720":
                        Screen.SetResolution(1200, 720, true);
                        GameScript.gState = "Options";
                        break;
                    case "1440x900":
                        Screen.SetResolution(1440, 900, true);
                        GameScript.gState = "Options";
                        break;
                    case "Back":
                        GameScript.gState = "Options";
                        break;
                }
            } break;
        case "Quality":
            {
                pChoices = new string[] { "Fantastic", "Beautiful", "Good", "Simple", "Fast", "Fastest", "Back" };
                pAllowed = new bool[] { true, true, true, true, true, true, true };

                // The listed names map to quality indexes 6 down to 1. The true argument asks
                // Unity to apply the expensive changes as well.
                switch (pButChosen)
                {
                    case "Fantastic":
                        QualitySettings.SetQualityLevel(6, true);
                        GameScript.gState = "Options";
                        break;
                    case "Beautiful":
                        QualitySettings.SetQualityLevel(5, true);
                        GameScript.gState = "Options";
                        break;
                    case "Good":
                        QualitySettings.SetQualityLevel(4, true);
                        GameScript.gState = "Options";
                        break;
                    case "Simple":
                        QualitySettings.SetQualityLevel(3, true);
                        GameScript.gState = "Options";
                        break;
                    case "Fast":
                        QualitySettings.SetQualityLevel(2, true);
                        GameScript.gState = "Options";
                        break;
                    case "Fastest":
                        QualitySettings.SetQualityLevel(1, true);
                        GameScript.gState = "Options";
                        break;
                    case "Back":
                        GameScript.gState = "Options";
                        break;
                }
            } break;
        case "Full Version":
            {
              
                tMessage += "Buy the full Version and help support development :)\n";
                tMessage += "You get extra landscapes.\n";
                tMessage += "You get extra multiplayer rooms.\n";
                tMessage += "You get more birds.\n";     
                // tY is set outright here rather than added to, so the starting 20 is dropped.
                tY = 120;

                pChoices = new string[] { "Buy Now", "Back" };
                pAllowed = new bool[] { true, true };
                // Buy Now opens the store in the browser and leaves the state unchanged, so the
                // screen stays up.
                if (pButChosen == "Buy Now")
                {
                    Application.OpenURL("http://market.android.com/search?q=melvatro");
                }
                else if (pButChosen == "Back")
                {
                    GameScript.gState = "Splash";
                }

            } break;
        case "Choose bird":
            {
                tMessage += "What kind of bird are you?";
                tY += 30;

                pChoices = new string[] { "BarnOwl", "Crow", "Eagle", "Pigeon", "Robin", "Seagull", "Starling", "Back" };

                // The pAllowed entries line up with pChoices, so lite mode leaves only Pigeon,
                // Seagull and Back clickable.
                if (gAndroid && gLite)
                {
                    pAllowed = new bool[] { false, false, false, true, false, true, false, true };
                }
                else
                {
                    pAllowed = new bool[] { true, true, true, true, true, true, true, true };
                }

                // The chosen label becomes GameScript.gMySpecies. Multiplayer asks for a nickname
                // next; single-player goes straight to choosing a world.
                if (pButChosen == "BarnOwl" || pButChosen == "Seagull" || pButChosen == "Pigeon" || pButChosen == "Crow" || pButChosen == "Eagle" || pButChosen == "Robin" || pButChosen == "Starling")
                {
                    GameScript.gMySpecies = pButChosen;

                    if (GameScript.gMultiPlayer)
                    {
                        GameScript.gState = "Choose name";
                    }
                    else 
                    {
                        GameScript.gState = "Choose World";
                    }
                }

                if (pButChosen == "Back") 
                {
                    GameScript.gState = "Splash";
                }

                
            } break;
        case "Choose World":
            {
                if (gAndroid && gLite)
                {
                    tMessage += "Buy full version to unlock All.";
                }
                else
                {
                    tMessage += "Where would you like to fly?";
                }

                tY += 30;
                if (gAndroid && gLite)
                {
                    pChoices = new string[] { "cityscape", "hillscape", "islands", "snowscape", "Back" };
                    pAllowed = new bool[] { true, false, false, false, true };
                }
                else
                {
                    pChoices = new string[] { "cityscape", "hillscape", "islands", "snowscape", "Back" };
                    pAllowed = new bool[] { true, true, true, true, true };                    
                }

                // Only a click that matches an entry in GameScript.gLandScapes starts the game, so
                // a listed world missing from that array does nothing. In lite mode, locked worlds
                // cannot be clicked at all.
                for (int i = 0; i < GameScript.gLandScapes.Length; i++)
                {
                    if (pButChosen == GameScript.gLandScapes[i])
                    {                        
                        GameScript.gLandScape = pButChosen;
                        GameScript.gState = "Start game";
                    }
                }

                if (pButChosen == "Back")
                {                   
                    GameScript.gState = "Choose bird";
                }                
            } break;
        case "Choose name":
            {
                tMessage += "Give youself a nickname";
                tY += 70;
                // Before the TextArea handles this event, any typed character that is not an ASCII
                // letter or digit is replaced by zero, so spaces and punctuation never reach the
                // nickname.
                char c = Event.current.character;

                if ((c >= 'a' && c <= 'z') ||
                    (c >= 'A' && c <= 'Z') ||
                    (c >= '0' && c <= '9'))
                {
                    // ok
                }
                else 
                {
                     Event.current.character = '\x00';
                }
                // Naming the control lets FocusControl keep keyboard focus on the text area on
                // every pass.
                GUI.SetNextControlName("MyTextField");//Next = focus
                // The text is cut to its first 15 positions, with any newline in them dropped,
                // before it is stored back.
                pInputText = LimitTheString( GUI.TextArea(new Rect(tBanner, tChoiceTop - tTextY - tBorder, tChoiceWidth, tTextY), pInputText), 15);
                GUI.FocusControl("MyTextField");
                pChoices = new string[] { "Log in", "Back" };
                pAllowed = new bool[] { true, true };
                // Holding Return works like clicking Log in. LongEnough requires at least two
                // characters that are not spaces.
                if (pButChosen == "Log in" || Input.GetKey(KeyCode.Return))
                {
                     if (LongEnough(pInputText))
                    {
                        // The cleaned name is both saved and sent. Emptying pChoices means no
                        // buttons are drawn on this pass while ConnectServer starts.
                        pInputText = ProfanityScript.CleanRudeness(pInputText);
                        PlayerPrefs.SetString("FlyLikeABirdName", pInputText);
                        GameScript.SetName(pInputText);
                        pChoices = new string[0];
                        MUSScript.ConnectServer();
                    }
                }
                if (pButChosen == "Back")
                {
                    GameScript.gState = "Choose bird";
                }
            } break;
        case "Choose Room":
            {
                // The up and down arrows move the list by one room. The checks keep pRoomIndex
                // within 0 to 14.
                if (GUI.Button(new Rect(tBanner - 34 - tBorder, tChoiceTop, 32, 32), string.Empty, "UpBut"))
                {
                    if (pRoomIndex > 0)
                    {
                        pRoomIndex--;
                    }
                }
                if (GUI.Button(new Rect(tBanner - 34 - tBorder, tChoiceTop + 32, 32, 32), string.Empty, "DownBut"))
                {
                    if (pRoomIndex < 14)
                    {
                        pRoomIndex++;
                    }
                }

                // Asks for up to 10 room labels starting at pRoomIndex. Back is appended after
                // them, so with 10 rooms there are 11 entries and Back sits at index 10.
                string[] tAllRooms = MUSScript.ShowRooms(pRoomIndex, 10);

                int tTotal = tAllRooms.Length + 1;

                pChoices = new string[tTotal];
                pAllowed = new bool[tTotal];

                for (int i = 0; i < tAllRooms.Length; i++)
                {
                    pChoices[i] = tAllRooms[i];

                    // The order of the tests matters: a FULL room is locked first, then in lite
                    // mode any room whose label lacks "city" is locked.
                    if (ContainsString(tAllRooms[i], "FULL"))
                    {
                        pAllowed[i] = false;
                    }
                    else if (gAndroid && gLite && !ContainsString(tAllRooms[i], "city"))
                    {
                        pAllowed[i] = false;
                    }
                    else
                    {
                        pAllowed[i] = true;
                    }
                }

                pChoices[tAllRooms.Length] = "Back";
                pAllowed[tAllRooms.Length] = true;

                if (pButChosen == "Back") 
                {
                    GameScript.gState = "Choose bird";
                }
                else if (pButChosen != "Null") 
                {
                    for (int i = 0; i < tAllRooms.Length; i++)
                    {
                        if (pButChosen == tAllRooms[i])
                        {
                            
                            MUSScript.JoinRoom(i + pRoomIndex);
                            
                        }
                    }
                }
                

            } break;
        // Any state not named above, such as "Start game" set by the world screen, shows a wait
        // message. Stop calls TotalLeave and returns to Splash.
        default:
            {
                tMessage += "Please Wait";
                tY += 40;
                pChoices = new string[] { "Stop" };
                pAllowed = new bool[] { true };
                if (pButChosen == "Stop")
                {
                    MUSScript.TotalLeave();
                    GameScript.gState = "Splash";
                }
            } break;
    }


    // The panel top is clamped at 0 when the message and buttons together are taller than the
    // screen.
    int tCoverTop = tChoiceTop - tBorder - tY;
    if (tCoverTop < 0) tCoverTop = 0;
    GUI.DrawTexture(new Rect(tBanner - tBorder, tCoverTop, Screen.width - (tBanner - tBorder), Screen.height), gTextBack);


    GUI.Label(new Rect(tBanner , tChoiceTop - tY, tChoiceWidth, Screen.height), tMessage);
    // The click marker is reset just before the buttons are drawn, so a click lasts for exactly
    // one following pass.
    pButChosen = "Null";
    for (int tI = 0; tI < pChoices.Length; tI++)
    {
        Rect tButRect = new Rect(tBanner, tChoiceTop + tI * tTextY, tChoiceWidth, tTextY);

        if (pAllowed[tI])
        {            
            if (GUI.Button(tButRect, pChoices[tI]))
            {
                pButChosen = pChoices[tI];
            }
        }
        else 
        {
            // Locked entries use the "LockedButton" style and are labels, so clicking them does
            // nothing.
            GUI.Label(tButRect, pChoices[tI], "LockedButton");
        }
    }

    // On Android, Escape quits from Splash. In any other state it stands in for Back on the next
    // pass; states with no Back choice, such as the wait screen, ignore it.
    if (gAndroid)
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (GameScript.gState == "Splash")
            {
                Application.Quit();
            }
            else
            {
                pButChosen = "Back";
            }
        }
    }

}

/// <summary>
/// Case-sensitive substring test. tCount holds how many key characters have matched so far; on a
/// mismatch it restarts at 1 if the character equals the key's first one, otherwise at 0. For key
/// "ab" in "aab": 'a' gives 1, the second 'a' gives 1, then 'b' completes the match and returns
/// true.
/// </summary>
public static bool ContainsString(string nString, string nKey)
{
    int tCount = 0;

    for (int i = 0; i < nString.Length; i++)
    {
        if (nKey[tCount] == nString[i])
        {
            if (tCount >= nKey.Length - 1)
            {
                return true;
            }
            else tCount++;
        }
        else if (nKey[0] == nString[i])
        {
            tCount = 1;
        }
        else tCount = 0;
    }

    return false;
}
/// <summary>
/// Looks only at the first nNum positions and copies every character except '\n'. The result can
/// therefore be shorter than nNum; for example, "ab\ncd" with nNum 3 gives "ab".
/// </summary>
public static string LimitTheString(string nString, int nNum)
{
    string tFinal = string.Empty;

    for (int i = 0; i < nNum; i++)
    {
        if (nString.Length > i && string.Empty + nString[i] != "\n")
        {
            tFinal += nString[i];
        }
    }

    return tFinal;
}
/// <summary>
/// Counts the characters that are not a plain space; tabs and other whitespace do count. "a " gives
/// 1 and returns false, while "ab" gives 2 and returns true.
/// </summary>
public static bool LongEnough(string nString)
{
    int tCount = 0;
    for (int i = 0; i < nString.Length; i++)
    {
        if ((string.Empty + nString[i]) != " ")
        {
            tCount++;
        }
    }

    if (tCount > 1)
    {
        return true;
    }

    return false;
}

/// <summary>
/// Lowercases the input and then runs ContainsString against each listed word. A word found inside
/// a longer name also counts as a match.
/// </summary>
public static bool IsRude(string nString)
{

    string tTestString = nString.ToLower();
    string[] tBadWords = new string[] { "arse", "fuck", "wank", "tit", "cunt", "sex", "butt", "dick", "fuk", "lick", "suck", "ass", "fanny", "bastard", "prick", "whore", "nigger", "rape", "cock", "pussy", "dildo", "shit",  "kunt", "sukka", "masterbate", "boobs", "bloody" };		

    foreach (string tBadWord in tBadWords)
    {
        if (ContainsString(tTestString, tBadWord ))
        {
            return true;
        }
    }

    return false;
}
}
