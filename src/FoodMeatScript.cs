/*
 * Keeps one meat treat hidden in the world and moves it whenever a bird eats it, so that other
 * clients can move their copy to the same spot. A local pickup happens when the player is within
 * pCloseEnough and GameScript allows eating "Meat". It adds to the score, re-hides the treat at a
 * new random spot with a new type, and broadcasts that spot. NewStuff applies the same move when
 * it comes from another client, and it answers the "where" query that a newly created treat sends.
 * gID holds the ID of whoever ate the treat last, which decides who answers.
 */
using UnityEngine;
using System;
using System.Collections;

public class FoodMeatScript : CompassScript
{
	public GameObject pRustle;
	int pType;
	Vector3 pPos = new Vector3(0,0,0);
	Vector3 pNor = new Vector3(0,0,0);
	public static int gID;
	public int pHideWell;
	public float pCloseEnough;

	public Mesh[] gMeshes;
	public Material[] gMats;
	public string[] gTypes;

	public static FoodMeatScript gThis;
	public static GameObject gPrefab;

   public static void Reset()
   {
      gPrefab = Resources.Load("Prefabs/FoodMeatPrefab") as GameObject;
   }

   public static FoodMeatScript NewFood()
   {
      GameObject vInst = Instantiate(gPrefab, new Vector3(0,200,0), Quaternion.identity) as GameObject;
      gThis = vInst.GetComponent("FoodMeatScript") as FoodMeatScript;
      gID = 0;
      gThis.HideMe();
		gThis.PrepareSubmit("where");
      return gThis;
	}

   public static bool IsMine(int nID)
   {
      if (gID == nID) return true;
      return false;
   }
	
   void Update()
   {
		pPos = GameScript.RepeatPos(pPos);

      if(goodyScript.IsCloser(pPos, pCloseEnough) == true &&
				GameScript.ICanEat("Meat") == true)
        {PickUp();}

		transform.position = pPos;
   }

	void PickUp()
	{
		goodyScript.Feedback("You got some " + gTypes[pType]);
		// The rustle spawns before HideMe because Prepare moves the transform to the new hiding
		// spot.
		Instantiate(pRustle, transform.position, Quaternion.identity);
		GameScript.UpdateScore(20);
		HideMe();
		// This is sent after HideMe so the message carries the new position and type.
		PrepareSubmit("gotfood");
		goodyScript.gPeck = 0.5f;
		gID = GameScript.gID;
		goodyScript.UpdatePoo(10);
	}

	void Prepare(Vector3 nPos, Vector3 nNor)
	{
		pNor = nNor;
		pPos = nPos;
		transform.position = pPos;
      transform.LookAt(pPos + pNor, transform.up);
		// LookAt points local Z along the surface normal, and the 90 degree turn about X then
		// swings local Y onto it, so the model stands upright on the surface.
		transform.Rotate(new Vector3(90, 0, 0), Space.Self);
	}

	public void NewStuff(Hashtable nData)
	{
		string vAction = (string)nData["action"];
		Vector3 vPos = MUSScript.StringToVector3(""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		Vector3 vNor = MUSScript.StringToVector3(""+nData["norx"], ""+nData["nory"], ""+nData["norz"]);
		int vType = (int)nData["type"];
		int vID = (int)nData["id"];

		switch(vAction)
		{
			case "gotfood":
				MUBirdScript vBird = MUBirdScript.Find(vID);

				if (vBird != null)
				{
					Instantiate(pRustle, transform.position, Quaternion.identity);
					gID = vID;
					vBird.StartPecking(0.5f);
					// gTypes[pType] is read before pType takes vType, so the message names the
					// item that was eaten, not its replacement.
					goodyScript.Feedback(vBird.pName + " scoffed some " + gTypes[pType]);
					pType = vType;
					Prepare(vPos, vNor);
				}
				break;

			case "where":

				if(IsMine(GameScript.gID) || MUBirdScript.gMUBirds.Count == 1)
				{PrepareSubmit("here");}
			
				break;

			case "here":
				gID = vID;
				pType = vType;
				Prepare(vPos, vNor);
			break;
		}

		WhatKind();
	}

	void WhatKind()
	{
		MeshFilter vMF = GetComponent("MeshFilter") as MeshFilter;
		vMF.mesh = gMeshes[pType];
		renderer.material = gMats[pType];
	}

	void PrepareSubmit(string nAction)
	{
		if (GameScript.gMultiPlayer == true)
		{
			Hashtable vData = new Hashtable();

			vData.Add("action", nAction);
			vData = MUSScript.VecToHash(vData, pPos, "p");
			vData = MUSScript.VecToHash(vData, pNor, "nor");
			vData.Add("type", pType);
			vData.Add("id", GameScript.gID);

			MUSScript.SubmitFoodMeat(vData);
		}
	}

	void HideMe()
	{
		Vector3[] vLoc = GameScript.HideTreat(pHideWell);

		pType = UnityEngine.Random.Range(0, gTypes.Length);

		WhatKind();

		Prepare(vLoc[0], vLoc[1]);
	}
}
