/*
 * Walking folk kept in step over the network. NewFolk builds one from a hashtable, and the client
 * whose GameScript.gID matches its folk id owns it: that client picks directions and relocations
 * and sends them through PrepareSubmit, while other clients apply them through NewData. While
 * walking, a folk calls goodyScript.Hurt on contact, and it is stunned for four seconds when a
 * listed poo or egg lands near it, which adds score. Reset must run before NewFolk, which sets
 * pTrans before Start uses it.
 */
using UnityEngine;
using System.Collections;


public class folkScript : MonoBehaviour
{
	public float pHideWell;
	public float pCollisionRadius;
	public int pID;
	
	private AudioSource pAudio;
	private Animation pAnim;
	private CharacterController pController;
	
	private bool pWasRisky;
	private bool pIsMine;
	
	/// <summary>
	/// Seconds left stunned, where zero means walking. Hurt sets it to 4, and only the owner counts
	/// it down.
	/// </summary>
	private float pConc;
	private float pCounter;
	private float pFrame;
	private Vector3 pDirn;
	private Vector3 pPos;
	private string pType;
	private Transform pTrans;
	
	public static ArrayList gFolks;
	public static GameObject gTraffPrefab;
	public static GameObject gSuitPrefab;
	public static GameObject gHuntPrefab;
	public static GameObject gTouristPrefab;
	
	private float pMom = 10.0f;
	
	public void NewData(Hashtable nData)
	{
		pPos = MUSScript.StringToVector3(""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		pDirn = MUSScript.StringToVector3(""+nData["dirnx"], ""+nData["dirny"], ""+nData["dirnz"]);
		// A remote update clears the stun, so a stunned copy walks again when the owner's next
		// state arrives.
		pMom = (int)nData["mom"];
		
		pTrans.position = pPos;
		// LookAt followed by a fixed world rotation points the model along pDirn; ChangeDir
		// repeats the same pair.
		pTrans.LookAt(pTrans.position + pDirn, new Vector3(0.0f, 1.0f, 0.0f));
		pTrans.Rotate(new Vector3(-90.0f, 90.0f, 0.0f), Space.World);
		pConc = 0.0f;
	}

	void Start()
    {
		pTrans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    	pConc = 0.0f;
	    pAnim = this.gameObject.GetComponent("Animation") as Animation;
		pAnim["stunned"].speed = 0.5f;
		pAudio = this.gameObject.GetComponent("AudioSource") as AudioSource;
		pController = this.gameObject.GetComponent("CharacterController") as CharacterController;
    }
    
    void Update()
    {
	    pFrame = Time.deltaTime;
    	if(pConc == 0.0f)
    	{
    		walk();
    	}
    	else
    	{
    		swoon();
    	}
		pPos = GameScript.RepeatPos(pPos);
		
		bool vRisk = GameScript.IsRisky(pPos);
		// On leaving a risky area, the folk is dropped onto whatever a downward ray from y 50
		// hits, 2 units above it.
		if(!vRisk && pWasRisky)
		{
			pPos.y = 50.0f;
			pPos = GameScript.MyRaycast(pPos, new Vector3(0.0f, -1.0f, 0.0f)).point + new Vector3(0.0f, 2.0f, 0.0f);
		}
		pWasRisky = vRisk;
		
		pTrans.position = pPos;
		
		// A folk not owned here is removed once MUBirdScript.Find gives nothing for its id.
		if(!pIsMine)
		{
			MUBirdScript vB = MUBirdScript.Find(pID);
			if(vB == null)
			{

				Die();
			}
		}
    }
    
    private void walk()
    {
    	pAnim.CrossFade("walking");
    	// Moves at a quarter of pMom per second, plus a small constant downward push each frame.
    	pController.Move(pDirn * pMom * pFrame/4.0f + new Vector3(0.0f, -0.1f, 0.0f));
		pPos = pTrans.position;
    	if(pIsMine)
    	{
			// pCounter grows by pMom per second, so at pMom 8 the owner turns after 5 seconds.
			if(pCounter >= 40.0f)
			{
				ChangeDir();
			}
			
			if((pController.collisionFlags & CollisionFlags.Sides) != 0)
			{
				ChangeDir();
			}
		}
		
		pCounter+= pMom * pFrame;
		AmIHit();
    }
    
    private void AmIHit()
    {
    	string vKind = "random thing";
    	
    	if(pType == "Hunt") {vKind = "hunter";}
		else if(pType == "Suit") {vKind = "suit";}
		else if(pType == "Tourist") {vKind = "tourist";}
		else if(pType == "Traf") {vKind = "traffic warden";}
    	
    	if(goodyScript.IsCloser(pPos, pCollisionRadius))
    	{
    		goodyScript.Hurt("got caught by a " + vKind);
			if(GameScript.gMultiPlayer == true)
			{
				Hashtable vData = new Hashtable();
				vData.Add("accident", vKind);
				MUSScript.SubmitOuch(vData);
			}
    	}
    	// A nearby poo is checked and consumed first; eggs are tested only when no poo hit.
    	if(PooScript.TestGoodPoo(pPos, pCollisionRadius))
    	{
    		Splat("poo", vKind);
    	}
    	else if(EggScript.TestEggs(pPos, pCollisionRadius))
    	{
    		Splat("egg", vKind);
    	}
    }
    
	private void Splat(string nWhat, string nType)
	{
    	if(nWhat == "egg")
    	{
    		// Eggs score 40 and poo 20. Hurt does nothing if the folk is already stunned.
    		GameScript.UpdateScore(40);
    		goodyScript.Feedback("Egged with Style!");
    	}
    	else
    	{
    		GameScript.UpdateScore(20);
    		goodyScript.Feedback("Good shot!");
    	}
		if(GameScript.gMultiPlayer == true)
		{
			Hashtable vData = new Hashtable();
			vData.Add("type", nType);
			vData.Add("folkid", pID);
			vData.Add("hitby", nWhat);
			MUSScript.SubmitFolkHurt(vData);
		}
    	Hurt();
	}

    private void ChangeDir()
    {
    	pCounter = 0.0f;
		// Picks one of four axis directions. Integer Random.Range excludes the top, so the speed
		// is 4 to 9.
		Vector3[] vOptions = { new Vector3(1.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 1.0f), new Vector3(-1.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, -1.0f) };
		pDirn = vOptions[ Random.Range(0, vOptions.Length) ];
		pMom = Random.Range(4, 10);
		
		PrepareSubmit();

		pTrans.LookAt(pPos + pDirn, new Vector3(0.0f, 1.0f, 0.0f));
		pTrans.Rotate(new Vector3(-90.0f, 90.0f, 0.0f), Space.World);
    }

	private void swoon()
	{
		pAnim.CrossFade("stunned");
		if(pIsMine)
		{
			pConc-= pFrame;
			// After 4 seconds the owner moves the stunned folk to a new random spot.
			if(pConc <= 0.0f)
			{
				pConc = 0.0f;
				ReLocate();
			}
		}
	}

	private void PrepareSubmit()
	{
		if(GameScript.gMultiPlayer == true)
		{
			Hashtable vData = new Hashtable();
			
			vData = MUSScript.VecToHash(vData, pPos, "p");
			vData = MUSScript.VecToHash(vData, pDirn, "dirn");
			vData.Add("mom", (int)pMom); 
			vData.Add("folkid", pID);
			vData.Add("type", pType);

			MUSScript.SubmitFolk(vData);
		}
	}
    
    private void Hide()
    {
		int vI = gFolks.IndexOf(this, 0);
		if(vI != -1)
		{
			gFolks.RemoveAt(vI);
		}
	}
    
    public static void Reset()
    {
    	gFolks = new ArrayList();
    	gSuitPrefab = Resources.Load("Prefabs/Folk/SuitPrefab") as GameObject;
    	gHuntPrefab = Resources.Load("Prefabs/Folk/HuntPrefab") as GameObject;
    	gTraffPrefab = Resources.Load("Prefabs/Folk/TrafPrefab") as GameObject;
    	gTouristPrefab = Resources.Load("Prefabs/Folk/TouristPrefab") as GameObject;
	}
    
    public static folkScript NewFolk(Hashtable nData)
    {
    	string vType = (string)nData["type"];
		Vector3 vLocn = MUSScript.StringToVector3(""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		Vector3 vDirn = MUSScript.StringToVector3(""+nData["dirnx"], ""+nData["dirny"], ""+nData["dirnz"]);
		int vMom = (int)nData["mom"];

    	GameObject vF = null;
		// Any type other than Suit, Hunt or Tourist gets the traffic prefab.
		if(vType == "Suit")
		{
	    	vF = Instantiate(gSuitPrefab, vLocn, Quaternion.identity) as GameObject;
		}
		else if(vType == "Hunt")
		{
			vF = Instantiate(gHuntPrefab, vLocn, Quaternion.identity) as GameObject;
		}
		else if(vType == "Tourist")
		{
			vF = Instantiate(gTouristPrefab, vLocn, Quaternion.identity) as GameObject;
		}
		else
		{
			vF = Instantiate(gTraffPrefab, vLocn, Quaternion.identity) as GameObject;
		}
    
    	folkScript vS = vF.GetComponent("folkScript") as folkScript;
    	vS.pTrans = vF.transform;
    	vS.pID = (int)nData["folkid"];
    	vS.pType = vType;
    	vS.pIsMine = vS.pID == GameScript.gID;
    	
    	// The owner ignores the sent position and picks its own with ReLocate; other clients take
    	// the sent state.
    	if(vS.pIsMine)
    	{
    		vS.ReLocate();
    	}
    	else
    	{
    		vS.pPos = vLocn;
    		vS.pDirn = vDirn;
    		vS.pMom = vMom;
    	}
    	
    	gFolks.Add(vS);
    	
    	return vS;
    }
    
    public static folkScript FindFolk(int nID)
    {
    	if(gFolks != null)
    	{
	    	for(int i=0; i<gFolks.Count; i++)
    		{
    			folkScript vF = (folkScript)gFolks[i];
    			// Returns the first match, or null if there is none or the list is unset.
    			if(vF != null && vF.pID == nID)
    			{
    				return vF;
    			}
    		}
	    }
    	return null;
    }
    
    public void Hurt()
    {
		if(pConc == 0.0f)
		{
			pAudio.Play();
			pConc = 4.0f;
		}
	}
	
    public void ReLocate()
    {
    	float vWell = pHideWell;
    	float vSize = GameScript.gTileSize;
    	
		// Picks x and z within pHideWell tiles of the origin, wrapped by RepeatPos, then casts
		// down from y 200 and stands the folk 1 unit above the hit.
		Vector3 vDest = GameScript.RepeatPos(new Vector3(Random.Range(-vWell, vWell)*vSize, 200.0f, Random.Range(-vWell, vWell)*vSize));
		vDest = GameScript.RepeatPos(vDest);
		
		pConc = 0.0f;
		pPos = GameScript.MyRaycast(vDest, new Vector3(0.0f, -1.0f, 0.0f)).point + new Vector3(0.0f, 1.0f, 0.0f);
		pTrans.position = pPos;
		ChangeDir();
		
		PrepareSubmit();
    }

	public void Die()
	{
		Hide();
		Destroy(this.gameObject);
	}


}
