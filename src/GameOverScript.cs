/*
 * Runs the screen shown after a flight ends. It shows the score and lets the player replay, open a
 * more-games page, or enter a nickname and send the score. Its steps (Game Over, Submit, Waiting)
 * live in GameScript.gState, and it uses the same deferred-click pattern as the front menu: OnGUI
 * acts on pButChosen from an earlier pass, then redraws the buttons and records a new click.
 * Submitting starts a web request that OnGUI polls in Waiting; once it finishes, a results page
 * opens and the screen returns to Game Over.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour
{
    public Texture gCover;
    public Texture gTextBack;
    public Texture gMelvatro;
    public Texture gTitle;
    private string pButChosen;
    private string pInputText;
    private string[] pChoices;
    private string pName;
    /// <summary>
    /// Assigned only in SubmitScores, which moves to Waiting at the same time. Waiting is the only
    /// state that reads it.
    /// </summary>
    private WWW pDownload;

    void Start()
    {
        GameScript.gState = "Game Over";
        pChoices = new string[0];
        // The name held by GameScript is used first; the saved nickname is used only when that
        // name is empty.
        pName = GameScript.GetName();
        if (pName == string.Empty && PlayerPrefs.HasKey("FlyLikeABirdName"))
        {
            pName = PlayerPrefs.GetString("FlyLikeABirdName");
        }
    }
    void Update()
    {
    }
    /// <summary>
    /// As on the title screen, a click stored in pButChosen is handled on the next OnGUI pass.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = GameScript.gGUISkin;
        int tWidth = Screen.width;
        int tHeight = Screen.height;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), gCover);
        GUI.DrawTexture(new Rect(0, Screen.height * 0.85f, Screen.height * 0.15f, Screen.height * 0.15f), gMelvatro);
        GUI.DrawTexture(new Rect(0, 0, tWidth * 0.8f, tHeight * 0.8f), gTitle);

        string tMessage = string.Empty;
        int tY = 0;
        int tBorder = 10;
        int tTextY = 32;
        int tChoiceWidth = 256;
        int tBanner = Screen.width - tChoiceWidth - tBorder;
        // As in the front menu, this reads the choice count from the previous pass, since the
        // switch reassigns pChoices.
        int tChoiceTop = Screen.height - tBorder - (pChoices.Length * tTextY);

        switch (GameScript.gState)
        {
            case "Game Over":
                {
                    tMessage = "Oh dear, your bird flew away!\n";
                    tMessage += "Would you like to submit your score of\n";
                    tMessage += GameScript.UpdateScore(0) + " points to melvatro's hall of fame";
                    tY = 60;

                    pChoices = new string[] { "Re-play", "Submit", "More games" };

                    if (pButChosen == "Re-play") 
                    {
                        // Re-play and the Android Escape key both reload the Titles scene instead
                        // of changing state here.
                        Application.LoadLevel("Titles");
                    }
                    if (pButChosen == "Submit") 
                    {
                        GameScript.gState = "Submit"; 
                    }   
                    if (pButChosen == "More games")
                    {
                        if (FrontMenuScript.gAndroid)
                        {
                            Application.OpenURL("http://market.android.com/search?q=melvatro");
                        }
                        else
                        {
                            Application.OpenURL("http://www.melvatro.com/");
                        }
                    }
                } break;
            case "Submit":
                {
                    tMessage = "Give youself a nickname";
                    tY = 70;

                    GUI.SetNextControlName("MyTextField");//Next = focus
                    // Unlike the front menu, no character filter is applied; the name is only cut
                    // to 15 positions with newlines dropped.
                    pName = FrontMenuScript.LimitTheString(GUI.TextArea(new Rect(tBanner, tChoiceTop - tTextY - tBorder, tChoiceWidth, tTextY), pName), 15);
                    GUI.FocusControl("MyTextField");
                                      
                    pChoices = new string[] { "Go", "Back" };
                    // Go does nothing while the name is empty. A name loaded in Start is already
                    // filled in.
                    if (pButChosen == "Go" && pName != string.Empty) 
                    { 
                        PlayerPrefs.SetString("FlyLikeABirdName", pName);
                        SubmitScores();
                    }
                    if (pButChosen == "Back")
                    {
                        GameScript.gState = "Game Over";
                    }
                } break;
            case "Waiting":
                {
                    // Checked on every pass. The response body is never read; once the request is
                    // done, the hall-of-fame page opens and the screen returns to Game Over.
                    if (pDownload.isDone) 
                    {
                        string tURL = "http://www." + "melvatro" + ".com";
                        tURL += "/gameheroes.php?game=flylikeabird3";
                        
                        Application.OpenURL(tURL);
                        GameScript.gState = "Game Over";
                    }
                } break;
        }


        // Unlike the front menu, the panel top here is not clamped at 0.
        GUI.DrawTexture(new Rect(tBanner - (tBorder), tChoiceTop - tBorder - (tY), Screen.width - (tBanner - (tBorder)), Screen.height), gTextBack);
        GUI.Label(new Rect(tBanner, tChoiceTop - (tY), tChoiceWidth, Screen.height), tMessage);

        pButChosen = "Null";
        for (int tI = 0; tI < pChoices.Length; tI++)
        {
            Rect tButRect = new Rect(tBanner, tChoiceTop + tI * tTextY, tChoiceWidth, tTextY);

            if (GUI.Button(tButRect, pChoices[tI]))
            {
                pButChosen = pChoices[tI];
            }
        }

        if (Input.GetKey(KeyCode.Escape) && FrontMenuScript.gAndroid)
        {
            Application.LoadLevel("Titles");
        }
    }

    void SubmitScores()
    {
        string tGame = "flylikeabird3";
        WWWForm tNewScoreForm = new WWWForm();

        tNewScoreForm.AddField("game", tGame);
        tNewScoreForm.AddField("nickname", pName);

        // The score sent is gOldScore / 723 using integer division, whenever that differs from
        // UpdateScore(0). For example, gOldScore 7240 sends 10.
        int tAmounttoSubmit = GameScript.UpdateScore(0);
        if (tAmounttoSubmit != GameScript.gOldScore / 723)
        {
            tAmounttoSubmit = GameScript.gOldScore / 723;
        }
        tNewScoreForm.AddField("score", tAmounttoSubmit);

        string tURL = "http://" + "www.melvatro.com" + "/scoreboard.php?";
        tURL += "game=" + tGame;
        // The nickname is URL-escaped, and the score is appended as a number. The request itself
        // is made by the WWW constructor from this query string.
        tURL += "&nickname=" + WWW.EscapeURL(pName);
        tURL += "&score=" + tAmounttoSubmit;
       
        pDownload = new WWW(tURL);

        // The state moves to Waiting before ResetAll, so the next OnGUI pass starts polling
        // pDownload.
        GameScript.gState = "Waiting";

        GameScript.ResetAll();
    }
}
