/*
 * Keeps one twig pick-up in the level. It is placed at a spot from GameScript.HideTreat, runs
 * through GameScript.RepeatPos each frame, and is taken when the player's bird comes within
 * pCloseEnough while holding no twig. Taking it sets goodyScript.gHaveTwig and moves the twig to a
 * new hidden spot. In multiplayer each change goes out through MUSScript.SubmitTwig, and NewStuff
 * applies other players' messages. A new twig sends "where"; the last taker, or any player when
 * gMUBirds has one entry, answers "here" with its spot. gID holds the last taker, or 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The twig that builds nests: a pick-up like the foods, hidden again once the bird takes it.
/// </summary>
public class twigScript : CompassScript
{
	Vector3 pPos = new Vector3(0,0,0);
	Vector3 pNor = new Vector3(0,0,0);
	public static int gID;
	public int pHideWell;
	public float pCloseEnough;

	public static twigScript gThis;
	public static GameObject gPrefab;

	/// <summary>
	/// Must run before NewTwig, which instantiates gPrefab.
	/// </summary>
	public static void ResetTwigs()
	{
		gPrefab = Resources.Load("Prefabs/TwigPrefab") as GameObject;
	}

	public static twigScript NewTwig()
	{
		GameObject vInst = Instantiate(gPrefab, new Vector3(0,200,0), Quaternion.identity) as GameObject;
		gThis = vInst.GetComponent("twigScript") as twigScript;
		gID = 0;
		gThis.HideMe();
		// The holder's "here" reply overwrites this random spot.
		gThis.PrepareSubmit("where");
		return gThis;
	}

	void Update()
	{
		pPos = GameScript.RepeatPos(pPos);

		// IsCloser is false while there is no player bird, so no pick-up happens then.
		if(goodyScript.IsCloser(pPos, pCloseEnough) && !goodyScript.gHaveTwig)
		{PickUp();}

		transform.position = pPos;
	}

	void PickUp()
	{
		goodyScript.Feedback("You got a twig");
		goodyScript.gHaveTwig = true;
		goodyScript.gPeck = 0.5f;
		HideMe();
		// Sent after HideMe, so other players move the twig to the new spot at once.
		PrepareSubmit("gottwig");
		gID = GameScript.gID;
	}

	void Prepare(Vector3 nPos, Vector3 nNor)
	{
		pNor = nNor;
		pPos = nPos;
		transform.position = pPos;
		transform.LookAt(pPos + pNor, transform.up);
		transform.Rotate(new Vector3(90, 0, 0), Space.Self);
	}

	public void NewStuff(Hashtable nData)
	{
		string vAction = (string)nData["action"];
		Vector3 vPos = MUSScript.StringToVector3(""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		Vector3 vNor = MUSScript.StringToVector3(""+nData["norx"], ""+nData["nory"], ""+nData["norz"]);
		// The id must arrive as a boxed int, or this cast throws.
		int vID = (int)nData["id"];

		switch(vAction)
		{
			case "gottwig":
				MUBirdScript vBird = MUBirdScript.Find(vID);
				// A "gottwig" from a bird not in the list is ignored, and the twig stays put.
				if (vBird != null)
				{
					gID = vID;
					vBird.StartPecking(0.5f);
					goodyScript.Feedback(vBird.pName + " took the twig");
					Prepare(vPos, vNor);
				}
				break;

			case "where":
				if(gID == GameScript.gID || MUBirdScript.gMUBirds.Count == 1)
				{PrepareSubmit("here");}
				break;

			case "here":
				gID = vID;
				Prepare(vPos, vNor);
				break;
		}
	}

	void PrepareSubmit(string nAction)
	{
		if (GameScript.gMultiPlayer == true)
		{
			Hashtable vData = new Hashtable();

			vData.Add("action", nAction);
			vData = MUSScript.VecToHash(vData, pPos, "p");
			vData = MUSScript.VecToHash(vData, pNor, "nor");
			vData.Add("id", GameScript.gID);

			MUSScript.SubmitTwig(vData);
		}
	}

	void HideMe()
	{
		Vector3[] vLoc = GameScript.HideTreat(pHideWell);
		Prepare(vLoc[0], vLoc[1]);
	}
}
