using UnityEngine;
using System.Collections;

/// <summary>
/// The player's own bird: flight, poo, nests and eggs, hurts and lives, messages and chat. Its
/// statics are what every other script reads of the player.
/// </summary>
public class goodyScript : MonoBehaviour
{
	public static goodyScript gThis;
	public static Vector3 gPos;
	public static GameObject gCam;
	public static Vector3 gCamRot;

	public static bool gFiring;
	public static float gPeck;
	public static bool gHaveTwig;
	public static bool gWet;
	public static bool gWithChick;

	public AudioClip gOuchSound;
	// On Android: the dial drawn at the bottom-right corner, its size and the dead zone round its
	// centre.
	public Texture pDial;
	public float pDialSize = 200f;
	public float pDialDead = 20f;

	public float pTurnSpeed = 90f;
	public float pFlySpeed = 8f;
	public float pWalkSpeed = 2f;
	public float pClimbSpeed = 4f;
	public float pDiveSpeed = 6f;
	public float pSinkSpeed = 1f;
	// A bump into anything faster than this hurts.
	public float pBangSpeed = 5f;
	// An egg laid this close to the nest goes in it.
	public float pNestReach = 3f;
	public int pStartLives = 3;
	public int pStartPoo = 20;
	public int pMaxPoo = 50;
	public float pFeedbackTime = 5f;

	private static int gLives;
	private static int gPoo;
	private static float gConc;
	private static ArrayList gMessages = new ArrayList();
	private static ArrayList gMessageTimes = new ArrayList();

	private Vector3 pRot;
	private bool pOnGround;
	private bool pMoving;
	private bool pClimbing;
	private float pLow;
	private float pSendWait;
	private bool pChatting;
	private string pChatText = string.Empty;

	private Animation pAnim;
	private AudioSource pAudio;

	void Awake()
	{
		gThis = this;
		gPos = transform.position;
		// Others learn of this bird before the food and twig ask where they are.
		if(GameScript.gMultiPlayer)
		{
			PrepareSubmit();
		}
	}

	void Start()
	{
		gCam = GameObject.Find("Main Camera");
		gLives = pStartLives;
		gPoo = pStartPoo;
		gConc = 0;
		gPeck = 0;
		gFiring = false;
		gHaveTwig = false;
		gWet = false;
		gWithChick = false;
		gMessages = new ArrayList();
		gMessageTimes = new ArrayList();

		int lNum = GameScript.GetSpeciesNum(GameScript.gMySpecies);
		if(lNum > -1)
		{
			transform.localScale = new Vector3(1, 1, 1) * GameScript.gBirdSizes[lNum];
		}
		pAnim = (Animation)GetComponent("Animation");
		pAudio = (AudioSource)GetComponent("AudioSource");
	}

	void Update()
	{
		float lFrame = Time.deltaTime;
		gFiring = false;
		if(gConc > 0)
		{
			gConc -= lFrame;
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(GameScript.gMultiPlayer)
			{
				MUSScript.leaveroom();
			}
			else
			{
				Application.LoadLevel("titles");
			}
			return;
		}
		if(Input.GetKeyDown(KeyCode.Tab))
		{
			ToggleChat();
		}

		Steer(lFrame);

		if(pChatting)
		{
			if(Input.GetKeyDown(KeyCode.Return))
			{
				Talk();
			}
		}
		else if(Input.GetKeyDown(KeyCode.Space) ||
			(FrontMenuScript.gAndroid && Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 2))
		{
			gFiring = true;
			Fire();
		}
		// ChickScript sets this again each frame while the bird is near a hungry chick.
		gWithChick = false;

		DoBones(lFrame);
		FollowCam();

		if(GameScript.gMultiPlayer)
		{
			pSendWait -= lFrame;
			if(pSendWait <= 0)
			{
				pSendWait = 1.0f / MUSScript.gMUSSteps;
				PrepareSubmit();
			}
		}
	}

	void ToggleChat()
	{
		pChatting = !pChatting;
		pChatText = string.Empty;
	}

	Rect DialRect()
	{
		return new Rect(Screen.width - pDialSize - 10, Screen.height - pDialSize - 10, pDialSize, pDialSize);
	}

	/// <summary>
	/// The arrow key held, or on Android a touch held on the dial on that key's side of its
	/// centre: left and right turn, below the centre pulls back, above it pushes forward.
	/// </summary>
	bool Held(KeyCode nKey)
	{
		if(Input.GetKey(nKey))
		{
			return true;
		}
		if(!FrontMenuScript.gAndroid || !Input.GetMouseButton(0))
		{
			return false;
		}
		Rect lDial = DialRect();
		// The touch counts up from the bottom of the screen, the rect down from the top.
		float lX = Input.mousePosition.x - (lDial.x + lDial.width / 2);
		float lY = (Screen.height - Input.mousePosition.y) - (lDial.y + lDial.height / 2);
		if(Mathf.Abs(lX) > lDial.width / 2 || Mathf.Abs(lY) > lDial.height / 2)
		{
			return false;
		}
		switch(nKey)
		{
			case KeyCode.LeftArrow: return lX < -pDialDead;
			case KeyCode.RightArrow: return lX > pDialDead;
			case KeyCode.DownArrow: return lY > pDialDead;
			default: return lY < -pDialDead;
		}
	}

	/// <summary>
	/// Left and Right turn; Down pulls back to climb or take off; Up dives, or walks on the
	/// ground. With no key the bird glides forward and slowly sinks.
	/// </summary>
	void Steer(float nFrame)
	{
		if(Held(KeyCode.LeftArrow))
		{
			pRot.y -= pTurnSpeed * nFrame;
		}
		if(Held(KeyCode.RightArrow))
		{
			pRot.y += pTurnSpeed * nFrame;
		}

		RaycastHit lDown = GameScript.MyRaycast(gPos + new Vector3(0, 1, 0), new Vector3(0, -1, 0));
		pLow = lDown.collider != null ? lDown.point.y : -2000f;
		pOnGround = gPos.y <= pLow + 0.05f;
		if(pOnGround)
		{
			gPos.y = pLow;
		}

		bool lUp = Held(KeyCode.UpArrow);
		pClimbing = Held(KeyCode.DownArrow);
		float lAhead = pFlySpeed;
		float lRise = -pSinkSpeed;
		pRot.x = 0;
		if(pClimbing)
		{
			lRise = pClimbSpeed;
			pRot.x = -20;
		}
		else if(lUp && !pOnGround)
		{
			lRise = -pDiveSpeed;
			pRot.x = 20;
		}
		else if(pOnGround)
		{
			lAhead = lUp ? pWalkSpeed : 0;
			lRise = 0;
		}

		Vector3 lForward = Quaternion.Euler(new Vector3(0, pRot.y, 0)) * new Vector3(0, 0, 1);
		Vector3 lMove = (lForward * lAhead + new Vector3(0, lRise, 0)) * nFrame;
		pMoving = lMove.magnitude > 0;

		RaycastHit lHit;
		if(pMoving && Physics.Raycast(gPos, lMove, out lHit, lMove.magnitude + 0.01f))
		{
			// The move stops where it meets something; hitting it too fast hurts.
			float lSpeed = -Vector3.Dot(lMove, lHit.normal) / nFrame;
			lMove = lHit.point - gPos;
			if(lSpeed > pBangSpeed)
			{
				Hurt("banged into the " + lHit.collider.gameObject.name);
			}
		}
		gPos += lMove;
		if(gPos.y < pLow)
		{
			gPos.y = pLow;
		}

		transform.position = gPos;
		transform.rotation = Quaternion.Euler(pRot);
	}

	void DoBones(float nFrame)
	{
		if(pAnim == null)
		{
			return;
		}
		if(gPeck > 0)
		{
			gPeck -= nFrame;
			pAnim.CrossFade("peck");
		}
		else if(pOnGround)
		{
			pAnim.CrossFade(pMoving ? "walk" : "idle");
		}
		else if(pClimbing)
		{
			pAnim.CrossFade("flaphard");
		}
		else
		{
			pAnim.CrossFade("glide");
		}
	}

	void FollowCam()
	{
		if(gCam == null)
		{
			return;
		}
		Vector3 lBehind = Quaternion.Euler(new Vector3(0, pRot.y, 0)) * new Vector3(0, 2, -5);
		gCam.transform.position = gPos + lBehind * transform.localScale.x;
		gCam.transform.LookAt(gPos, new Vector3(0, 1, 0));
		gCamRot = gCam.transform.rotation.eulerAngles;
	}

	/// <summary>
	/// Space: feed a chick, build a nest, lay an egg, or poo, in that order of need.
	/// </summary>
	void Fire()
	{
		if(gWithChick)
		{
			// ChickScript feeds the chick.
			return;
		}

		NestScript lNest = NestScript.FindNest(GameScript.gID);
		if(pOnGround && gHaveTwig && lNest == null)
		{
			NewNest();
		}
		else if(lNest != null && lNest.IsReady() && EggScript.Find(GameScript.gID) == null &&
			ChickScript.Find(GameScript.gID) == null && FledglingScript.Find(GameScript.gID) == null)
		{
			LayEgg(lNest);
		}
		else if(!pOnGround)
		{
			Poo();
		}
	}

	void NewNest()
	{
		Hashtable lData = new Hashtable();
		lData.Add("nestid", GameScript.gID);
		lData.Add("species", GameScript.gMySpecies);
		lData = MUSScript.VecToHash(lData, gPos, "p");
		lData = MUSScript.VecToHash(lData, new Vector3(0, pRot.y, 0), "r");

		NestScript lNest = NestScript.NewNest(lData);
		lNest.PrepareSubmit("newnest");
		Feedback("You started a nest");
	}

	void LayEgg(NestScript nNest)
	{
		if(UpdatePoo(-10) < 0)
		{
			Feedback("Find some food before you lay an egg");
			return;
		}
		bool lNested = (nNest.pPos - gPos).magnitude < pNestReach;

		Hashtable lData = new Hashtable();
		lData.Add("eggid", GameScript.gID);
		lData.Add("species", GameScript.gMySpecies);
		lData.Add("eggtype", lNested ? "nested" : "falling");
		lData.Add("low", MUSScript.FloatToString(pLow));
		lData = MUSScript.VecToHash(lData, lNested ? nNest.pPos : gPos, "p");

		EggScript lEgg = EggScript.NewEgg(lData);
		lEgg.PrepareSubmit("newegg");
		Feedback(lNested ? "You laid an egg in your nest" : "Your egg is falling!");
	}

	void Poo()
	{
		if(UpdatePoo(-1) < 0)
		{
			Feedback("You're out of poo, find some food");
			return;
		}
		Hashtable lData = new Hashtable();
		lData.Add("id", GameScript.gID);
		lData = MUSScript.VecToHash(lData, gPos, "p");
		lData = MUSScript.VecToHash(lData, pRot, "r");
		lData.Add("low", MUSScript.FloatToString(pLow));

		PooScript.NewPoo(lData);
		if(GameScript.gMultiPlayer)
		{
			MUSScript.SubmitPoo(lData);
		}
	}

	void Talk()
	{
		string lLine = ProfanityScript.CleanRudeness(GameScript.GetName() + ": " + pChatText);
		if(GameScript.gMultiPlayer)
		{
			MUSScript.SubmitTalk(lLine);
		}
		Feedback(lLine);
		pChatText = string.Empty;
	}

	void PrepareSubmit()
	{
		Hashtable lData = new Hashtable();
		lData = MUSScript.VecToHash(lData, gPos, "p");
		lData = MUSScript.VecToHash(lData, pRot, "r");
		lData.Add("touchfloor", pOnGround);
		lData.Add("species", GameScript.gMySpecies);
		lData.Add("name", GameScript.GetName());
		MUSScript.SubmitWhere(lData);
	}

	public static bool IsCloser(Vector3 nPos, float nDist)
	{
		return gThis != null && (nPos - gPos).magnitude < nDist;
	}

	/// <summary>
	/// Adds to the poo store, up to the cap, and returns the new amount; where that would go
	/// below 0 nothing changes and -1 is returned.
	/// </summary>
	public static int UpdatePoo(int nHowMuch)
	{
		if(gThis == null || gPoo + nHowMuch < 0)
		{
			return -1;
		}
		gPoo += nHowMuch;
		if(gPoo > gThis.pMaxPoo)
		{
			gPoo = gThis.pMaxPoo;
		}
		return gPoo;
	}

	public static void Hurt(string nWhat)
	{
		if(gThis == null || gConc > 0)
		{
			return;
		}
		gConc = 3f;
		gLives--;
		GameScript.SpitFeathers(gPos);
		if(gThis.pAudio != null)
		{
			gThis.pAudio.clip = gThis.gOuchSound;
			gThis.pAudio.Play();
		}
		Feedback("You " + nWhat);

		if(gLives < 1)
		{
			if(GameScript.gMultiPlayer)
			{
				MUSScript.SubmitDead();
				MUSScript.LeaveRoom();
			}
			GameScript.LeaveGame();
		}
	}

	public static void UpLives()
	{
		if(gThis == null)
		{
			return;
		}
		gLives++;
		Feedback("You gained a life");
	}

	public static void Feedback(string nText)
	{
		gMessages.Add(nText);
		gMessageTimes.Add(Time.time);
		if(gMessages.Count > 5)
		{
			gMessages.RemoveAt(0);
			gMessageTimes.RemoveAt(0);
		}
	}

	void OnGUI()
	{
		GUI.skin = GameScript.gGUISkin;
		GUI.Label(new Rect(10, 10, 200, 20), "Score: " + GameScript.UpdateScore(0));
		GUI.Label(new Rect(10, 30, 200, 20), "Lives: " + gLives);
		GUI.Label(new Rect(10, 50, 200, 20), "Poo: " + gPoo);
		if(gHaveTwig)
		{
			GUI.Label(new Rect(10, 70, 200, 20), "Carrying a twig");
		}

		while(gMessages.Count > 0 && (float)gMessageTimes[0] < Time.time - pFeedbackTime)
		{
			gMessages.RemoveAt(0);
			gMessageTimes.RemoveAt(0);
		}
		for(int lChof = 0; lChof < gMessages.Count; lChof++)
		{
			GUI.Label(new Rect(10, Screen.height - 150 + lChof * 20, 600, 20), (string)gMessages[lChof]);
		}

		if(GameScript.gMultiPlayer)
		{
			GUI.Label(new Rect(Screen.width - 300, 10, 300, 20), "Birds: " + MUBirdScript.ShowMUBirdNames());
		}

		if(FrontMenuScript.gAndroid)
		{
			GUI.DrawTexture(DialRect(), pDial);
			if(GUI.Button(new Rect(Screen.width - 110, 40, 100, 30), "Chat"))
			{
				ToggleChat();
			}
		}

		if(pChatting)
		{
			GUI.SetNextControlName("ChatField");
			pChatText = FrontMenuScript.LimitTheString(GUI.TextArea(new Rect(10, Screen.height - 40, 400, 30), pChatText), 40);
			GUI.FocusControl("ChatField");
		}
	}
}
