/*
 * Moves a bird whose position and rotation arrive as keyed updates rather than from local input.
 * NewMUBird creates one from GameScript's prefab list and registers it in gMUBirds, and each later
 * NewStuff call sets new targets and restarts the timeout. Every frame, Update eases the bird
 * towards those targets across the world wrap, picks an animation, checks for poo or egg hits and
 * applies the transform. A bird that goes more than two seconds past its expected update interval
 * dies, taking its nest and folk with it.
 */
using UnityEngine;
using System.Collections;

public class MUBirdScript : MonoBehaviour {
	
	/// <summary>
	/// NewMUBird adds to this list, Hide removes from it and Reset clears it.
	/// </summary>
	public static ArrayList gMUBirds = new ArrayList();

	public float pSize;
	
	public AudioClip gOuchSound;
	public AudioClip gTalkSound;
	public AudioClip gFlapSound;
	
	private AudioSource pAudio;
	private Animation pAnim;
	
	public float pFlapHardSpeed;
	public float pFlapSoftSpeed;
	
	private Camera pCam;
	public int pID;
	public string pName=string.Empty;
	
	private Vector3 pTarPos;
	private Vector3 pTarRot;
	private Vector3 pPos;
	private Vector3 pRot;
	private bool pTouchFloor;
	private float pPecking;
	
	// concussion
	private float pConc;
	
	// When the last update was received.
	private float pMUSTime;
	/// <summary>
	/// Set to 1 / MUSScript.gMUSSteps; NewStuff reloads pMUSTime with it.
	/// </summary>
	private float pFullTime;
	
	public void Steer(float nFrame)
	{
		pMUSTime -= nFrame;

		// Wraps the position near the player's bird, then puts the target on the same side of the
		// seam, so easing never crosses the whole world.
		pPos = GameScript.RepeatPos( pPos);
		pTarPos = GameScript.GetOffsetPos(pTarPos, pPos);
		
		Vector3 lDiffPos = pTarPos - pPos;
		Vector3 lDiffRot = pTarRot - pRot;
		// lDiffPos is computed only once, so the three passes together move 3 * nFrame of the gap:
		// at 0.02 s per frame, that is 6 percent of the gap each frame.
		for(int zx = 0; zx < 3; zx++)
		{
			pPos += lDiffPos * nFrame;
			pRot += lDiffRot * nFrame;
		}
		if(pMUSTime < -2)
		{
			Die();
		}
		bool lIsMoving = lDiffPos.magnitude > 0.1 || lDiffRot.magnitude > 0.1;

		if(pTouchFloor)
		// Touching ground
		{
			if(lIsMoving)
			{
				DoBones("walk", nFrame);
			}
			else
			{
				DoBones("idle", nFrame);
			}
		}
		else if(lDiffPos.y > 0)
		// Flapping up
		{
			if(DoBones("flaphard", nFrame))
			{
				Flap ();
			}
		}
		else if(  (new Vector3(lDiffPos.x, 0, lDiffPos.z)).magnitude > 10)
		{
			if(DoBones("flapsoft", nFrame))
			{
				Flap ();
			}
		}
		else
		{
			DoBones("glide", nFrame);
		}
	}
	
	/// <summary>
	/// Poo is checked before eggs, so one call scores at most one hit. Hurt then sets pConc to 3,
	/// and Update skips these checks for three seconds.
	/// </summary>
	public void TestHurt()
	{
		if(PooScript.TestGoodPoo(transform.position, pSize))
		{
		    GameScript.UpdateScore(20);
		    goodyScript.Feedback("You just pooed on " + pName);
		    MUSScript.SubmitGotcha(pID, "pooed");
		    Hurt ();
		}
		else if(EggScript.TestEggs(transform.position , pSize))
		{
		    GameScript.UpdateScore(40);
		    goodyScript.Feedback("You just egged on " + pName);
		    MUSScript.SubmitGotcha(pID, "egged");
		    Hurt ();
		}
	}
	
	
	public void NewStuff(Hashtable nData)
	{
		
		// The value must be a boxed bool, or the cast fails.
		if((bool)nData["touchfloor"])
		{
			pTouchFloor = true;
		}
		else
		{
			pTouchFloor = false;
		}
				
		pTarPos = MUSScript.StringToVector3(string.Empty+nData["px"],
			string.Empty+nData["py"],string.Empty+nData["pz"]);
		
		pTarRot = MUSScript.StringToVector3(string.Empty+nData["rx"],
			string.Empty+nData["ry"],string.Empty+nData["rz"]); 
		
		pMUSTime = pFullTime;
	}
	
	/// <summary>
	/// Returns true once per completed clip cycle by wrapping normalizedTime back below 1, so Steer
	/// plays one flap sound per wing beat. A pending peck overrides nWhat.
	/// </summary>
	public bool DoBones(string nWhat, float nFrame)
	{
		if(pPecking > 0)
		{
			pPecking -= nFrame;		
			pAnim.CrossFade("peck");
		}
		else
		{
			pPecking = 0;
			pAnim.CrossFade(nWhat);
			if(pAnim[nWhat].normalizedTime > 1)
			{
				pAnim[nWhat].normalizedTime --;
				return true;
			}		
		}
		return false;
	}
	
	
	public void Talk()
	{
		pAudio.clip = gTalkSound;
		pAudio.Play();
	}
	
	public void Flap()
	{
		pAudio.clip = gFlapSound;
		pAudio.Play();
	}

	
	
	public void OnGUI()
    {
        GUI.skin = GameScript.gGUISkin;
		Vector3 lMyFor = pCam.transform.forward;
		Vector3 lMeToHim = transform.position - pCam.transform.position;
		lMeToHim.Normalize();
		Vector3 lOutV = lMyFor - lMeToHim;
		
		
	
		// Both vectors have length 1, so a difference below 1 means the bird lies within 60
		// degrees of the camera's forward direction.
		if(lOutV.magnitude < 1)
		{
			Vector3 lPos = transform.position + new Vector3(0, 0.15f, 0);
			Vector2 lScreenPos = pCam.WorldToScreenPoint(lPos);
			
			// The y value is flipped because screen points count from the bottom and GUI
			// rectangles from the top.
			GUI.Label(new Rect(lScreenPos.x, Screen.height - lScreenPos.y, 100, 20), pName);
		}
    }
	
	public void StartPecking(float nPeck)
	{
		pPecking = nPeck;
	}

	public void Hurt()
	{
		pConc = 3f;
		pAudio.clip = gOuchSound;
		pAudio.Play();
		GameScript.SpitFeathers(pPos);		
	}
	
	public void Die()
	{
		NestScript lNest = NestScript.FindNest(pID);
		if(lNest != null)
		{
			lNest.Die ();
		}
		folkScript lFolk = folkScript.FindFolk(pID);
		if(lFolk != null)
		{
			lFolk.Die();
		}
		
		goodyScript.Feedback(pName + " has departed");

		// Food this bird held passes to the local player's ID.
		if(FoodScript.IsMine(pID))
		{
			FoodScript.gID = GameScript.gID;
		}
		if(FoodVegScript.IsMine(pID))
		{
			FoodVegScript.gID = GameScript.gID;
		}
		if(FoodMeatScript.IsMine(pID))
		{
			FoodMeatScript.gID = GameScript.gID;
		}
		Hide ();	
		Destroy(base.gameObject);
	}
	
	void Awake()
	{
        GameObject lCam = GameObject.Find("Main Camera");
		pCam = (Camera)(lCam.GetComponent("Camera"));
		
		transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		// Instantiate runs Awake before NewMUBird calls NewStuff, so pFullTime is ready when
		// NewStuff first copies it.
		pFullTime = 1.0f/MUSScript.gMUSSteps;
		
		pAudio = (AudioSource)GetComponent("AudioSource");
		pAnim = (Animation)GetComponent("Animation");
		
		pAnim["glide"].speed = 0.1f;
		pAnim["flaphard"].speed = pFlapHardSpeed;
		pAnim["flapsoft"].speed = pFlapSoftSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
			
		float lTime = Time.deltaTime;
		Steer(lTime);
		
		
		if(pConc > 0)
		{
			pConc -= lTime;
		}
		else
		{
			TestHurt();
		}
		transform.position = pPos;
		transform.rotation = Quaternion.Euler(pRot);
		transform.Rotate(-(new Vector3(90, 0, 0)), Space.Self);
	}
	
	private void Hide()
	{
		int lId = gMUBirds.IndexOf(this, 0);
		if(lId != -1)
		{
			gMUBirds.RemoveAt(lId);
		}	
	}
    public static void Reset()
    {
		gMUBirds = new ArrayList();
    }

    public static void NewMUBird(Hashtable nData)
    {
    	string lSpecies = (nData["species"] as string);
    	Vector3 lAtPos = MUSScript.StringToVector3(string.Empty+nData["px"],
				string.Empty+nData["py"],string.Empty+nData["pz"]);
	
		Vector3 lAtRot = MUSScript.StringToVector3(string.Empty+nData["rx"],
			string.Empty+nData["ry"],string.Empty+nData["rz"]); 
			
		// The species must appear in gBirdTypes, and ResetAll must have filled gMUBirdPrefabs, for
		// this lookup to find a prefab.
		int lNum = GameScript.GetSpeciesNum(lSpecies);
    	GameObject lMUBirdObjPrefab = (GameObject)(GameScript.gMUBirdPrefabs[lNum]);
    	
        GameObject lMUBirdObj = (GameObject)(Instantiate(lMUBirdObjPrefab, lAtPos, Quaternion.Euler(lAtRot) ));
        MUBirdScript lMUBird =(MUBirdScript)lMUBirdObj.GetComponent("MUBirdScript");
		lMUBird.pID = (int)nData["birdid"];
		lMUBird.NewStuff(nData);
		lMUBird.pName = (string)(nData["name"]);
		
		goodyScript.Feedback(lMUBird.pName + " is here");
		gMUBirds.Add(lMUBird);
    }
    
    /// <summary>
    /// Returns the last bird with this ID, or null if none matches.
    /// </summary>
    public static MUBirdScript Find(int nID)
    {
        MUBirdScript lReturn = null;
        for (int lChof = 0; lChof < gMUBirds.Count; lChof++)
        {
            MUBirdScript lMob = (MUBirdScript)gMUBirds[lChof];
            if (lMob != null && lMob.pID == nID)
            {
                lReturn = lMob;
            }
        }
        return lReturn;
    }

    /// <summary>
    /// Puts a comma after every name, including the last; returns an empty string when the list is
    /// empty.
    /// </summary>
    public static string ShowMUBirdNames()
    {
        string lReturn = string.Empty;


        for (int lChof = 0; lChof < gMUBirds.Count; lChof++)
        {
            MUBirdScript lMob = (MUBirdScript)gMUBirds[lChof];
            if (lMob != null)
            {
                lReturn += lMob.pName + ",";
            }
        }
        return lReturn;
    }
}
