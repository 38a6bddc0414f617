/*
 * Downloads a semicolon-separated word list when the object starts and masks those words in text.
 * Until the download finishes, CleanRudeness only lowercases its input.
 */
using UnityEngine;
using System.Collections;

public class ProfanityScript : MonoBehaviour
{
	private static ArrayList pBadWords;

	void Start()
	{
		GetWords();
	}
	
	private void GetWords()
	{
		WWWForm vForm = new WWWForm();
		vForm.AddField("action", "profanity");
		StartCoroutine(Handle(new WWW("http://www.birdgame.example/includes/profanity.php", vForm)));
	}
	
	private IEnumerator Handle(WWW nWWW)
	{				
		yield return nWWW;
		pBadWords = new ArrayList();
		string[] vRude = nWWW.text.Split(';');
		for(int i=0; i<=vRude.Length-1; i++)
		{
			pBadWords.Add(vRude[i]);
		}
		nWWW.Dispose();
    }
    
	public static string CleanRudeness(string nText)
	{
		// Text is lowercased before matching, so the result is always lowercase. For each listed
		// word, its first match is replaced with one star per letter, so a four-letter word
		// becomes ****.
		string vText = nText.ToLower();
		if(pBadWords == null)
		{
			return vText;
		}
		for(int i=0; i<=pBadWords.Count-1; i++)
		{
			string vBadWord = (string)pBadWords[i];
			if(vText.IndexOf(vBadWord) >= 0)
			{
				int vWordLoc = vText.IndexOf(vBadWord);
				vText = vText.Remove(vWordLoc, vBadWord.Length);

				string vStars = "";
				for(int s=0; s<=vBadWord.Length-1; s++)
				{
					vStars+= "*";
				}

				vText = vText.Insert(vWordLoc, vStars);
			}
		}
		return vText;	
	}
}
