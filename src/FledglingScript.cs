/*
 * Runs a chick that waits by its spawn point, turning to face its parent bird, until the owning
 * player comes within 1 unit of it; it then spirals up and away and is destroyed. The parent is
 * the local player's bird when the chick's ID equals GameScript.gID, and otherwise the remote bird
 * with that ID; if neither exists, the chick is removed. The owner's client broadcasts the
 * departure, and other clients replay it through NewData. Reset must create gFledglings before any
 * Setup or Find, because that list is how network messages reach a chick by ID.
 */
using UnityEngine;
using System;
using System.Collections;

public class FledglingScript : MonoBehaviour
{
	public int pID;
	GameObject pMod;
	GameObject pMum;
   AudioSource pAudio;
   Animation pAnim;
	bool pIsMine;
	bool pWaiting;
	string pSpecies;
	float pRadius;
   Vector3 pStartPos;
   Vector3 pPos;
   Vector3 pRot;
   Vector3 pFaceAng;

   public static ArrayList gFledglings;

   void Update()
   {
      float vFrame = Time.deltaTime;

      if(GetMum() == true)
      {
         if(pWaiting == true)
         {
            Wait(vFrame);
         }
         else
         {
            GlideAway(vFrame);
         }

         // Position and rotation live in pPos and pRot and are copied to the transform only here,
         // once per frame.
         transform.rotation = Quaternion.Euler(pRot);
         transform.position = pPos;
      }
      else
      {
         Hide();
      }
   }

	void Wait(float nFrame)
	{
      FaceMum(nFrame);

		if (pIsMine && goodyScript.IsCloser(pPos, 1))
		{
			// ByeBye clears pWaiting, so from the next frame Update glides instead of waiting; the
			// "bye" message makes other clients do the same.
			ByeBye();
			goodyScript.Feedback("One " + pSpecies + " succesfully reared by you!");
			PrepareSubmit("bye");
      }
   }

   bool GetMum()
   {
		if (pIsMine)
      {
			pMum = goodyScript.gThis.gameObject;
         return true;
      }

      MUBirdScript vMum = MUBirdScript.Find(pID);

      if (vMum != null)
      {
         pMum = vMum.gameObject;
         return true;
			}

      return false;
   }

   void GlideAway(float nFrame)
   {
		// The radius grows 0.5 per second while the chick spins 90 degrees per second. After 10
		// seconds it is 5 out and 5 up, then it is removed and, on its owner's client, a life is
		// added.
		pRadius += nFrame * 0.5f;
		pRot += new Vector3(0, 90 * nFrame, 0);
		// transform.right still holds the rotation from the previous frame, so subtracting it at a
		// growing radius traces an outward spiral around pStartPos.
		pPos = pStartPos - (transform.right * pRadius);
		pPos += new Vector3(0, pRadius, 0);
      pAnim.CrossFade("flaphard");

		if(pRadius >= 5)
		{
			Hide();
			if (pIsMine) goodyScript.UpLives();
		}
   }

   void FaceMum(float nFrame)
   {
		pPos = GameScript.RepeatPos(pPos);
      Vector3 vVec = pMum.transform.position - pPos;
		Vector3 vGoalRot = new Vector3(0,Mathf.Atan2(vVec.x, vVec.z) * Mathf.Rad2Deg, 0);
		// The yaw closes the fraction nFrame of the remaining gap each frame; at 50 frames a
		// second that is 2% per frame, so the turn slows as it nears the goal.
		pRot = pRot + ((vGoalRot - pRot) * nFrame);

		if((pRot - vGoalRot).magnitude > 2)
		{
         pAnim.CrossFade("walk");
		}
		else
      {
         pAnim.CrossFade("idle");
      }
   }

   public static FledglingScript Find(int nID)
   {
      for(int i = 0; i < gFledglings.Count; i++)
      {
         FledglingScript vFledge = (FledglingScript)gFledglings[i];

         // Destroyed chicks left in the list compare equal to null in Unity and are skipped.
         if(vFledge != null && vFledge.pID == nID)
         {
            return vFledge;
         }
      }

      return null;
   }

	void ByeBye()
	{
		pWaiting = false;
      if(pAudio != null) pAudio.Play();
   }

	public void NewData(Hashtable nData)
	{
		int vID = (int)nData["birdid"];
		string vAction = (string)nData["action"];
		MUBirdScript vBird = MUBirdScript.Find(vID);

		switch(vAction)
      {
			case "bye":
				// vBird can be null when no bird with that ID is known here; the chick still
				// leaves, just without the message.
				if(vBird != null)goodyScript.Feedback("One " + pSpecies + " succesfully reared by " + vBird.pName + "!");
				ByeBye();
         break;
      }
   }

	public void Setup(Hashtable nData)
	{
		pWaiting = true;
		pMod = transform.Find("Model").gameObject;
		pAudio = GetComponent("AudioSource") as AudioSource;
		pAnim = pMod.GetComponent("Animation") as Animation;
		pID = (int)nData["chickid"];
		pPos = transform.position;
      pStartPos = pPos;
		pRot = new Vector3(0,0,0);
		pSpecies = (string)nData["species"];
		pIsMine = (pID == GameScript.gID);
		gFledglings.Add(this);
	}

   public void PrepareSubmit(string nAction)
   {
      if(GameScript.gMultiPlayer == true)
      {
         Hashtable vData = new Hashtable();
			vData = MUSScript.VecToHash(vData, transform.position, "p");
			vData.Add("species", pSpecies);
         vData.Add("action", nAction);
         vData.Add("chickid", pID);
         MUSScript.SubmitFledgling(vData);
      }
   }

   public static void NewFledgling(Hashtable nData)
   {
		string vSpeStr = nData["species"] as string;
		Vector3 vPos = MUSScript.StringToVector3("" + nData["px"], "" + nData["py"], "" + nData["pz"]);

		int vSpeNum = GameScript.GetSpeciesNum(vSpeStr);
		// A species unknown to GameScript gives a negative index, and no chick is spawned.
		if (vSpeNum < 0) return;

		GameObject vPref = (GameObject)GameScript.gFledgePrefabs[vSpeNum];
		GameObject vInst = Instantiate(vPref, vPos, Quaternion.identity) as GameObject;
		FledglingScript vFledge = vInst.GetComponent("FledglingScript") as FledglingScript;
		vFledge.Setup(nData);
   }

   void Hide()
   {
      int vIn = gFledglings.IndexOf(this);

      if(vIn != -1)
      {
         gFledglings.RemoveAt(vIn);
      }
		Destroy(this.gameObject);
   }

   public static void Kill(int nID)
	{
		FledglingScript vFledge = Find(nID);
		if (vFledge != null)vFledge.Hide();
   }

   public static void Reset()
   {
      gFledglings = new ArrayList();
   }
}
