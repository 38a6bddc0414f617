/*
 * Chicks that follow and beg from their mother bird. Each frame a chick finds its mother, eases
 * its yaw toward her, begs when the local bird is near, and plays one animation. Only the owning
 * client runs the growth timer; at each feed interval it ages the chick and then kills it if
 * unfed, fledges it once old enough, or makes it hungry again. Each result is sent through
 * PrepareSubmit, and other clients apply it in NewData. All live chicks sit in the static gChicks
 * list, which Reset must create before any Setup runs.
 */
using UnityEngine;
using System.Collections;

public class ChickScript : MonoBehaviour
{
	public AnimationClip pPeck;
	public AnimationClip pIdle;
	public AnimationClip pWalk;
	public AnimationClip pFlap;

	public string pSpecies;//for feeding

	private bool pFed;
	private bool pHello;

	private bool pIsMine;
	private int pID;

	private float pPecking;
	private float pExcited;
	private int pHowManyFeeds;
	private int pFeedInterval;

	private float pWait = 1;

	public static ArrayList gChicks;
	public static GameObject gChickPrefab;
	public static GameObject gSplatPrefab;

	public Vector3 pPos;
	public Vector3 pRot;
	public Vector3 pStartScale;
	public Vector3 pFaceAng;

	private GameObject pMod;
	private GameObject pMum;

	private AudioSource pAudio;
	private Animation pAnim;

	private int pAge;

	void Update () 
	{
		float frame = Time.deltaTime;

		// With no mother present, such as a remote bird not yet found, the chick skips the whole
		// frame.
		if(GetMum())
		{
			FaceMum(frame);
			Beg();
			Grow(frame);

			// Animation priority: peck while the peck timer runs, else flap while excited, else
			// walk while still turning by more than 2 degrees, else idle.
			if(pPecking > 0)
			{
				pPecking -= frame;
				pAnim.CrossFade(pPeck.name);
			}
			else if(pExcited > 0)
			{
				pAnim.CrossFade(pFlap.name);
				pExcited -= frame;

			}
			else if((pRot - pFaceAng).magnitude > 2)
			{
				pAnim.CrossFade(pWalk.name);
			}
			else
			{
				pAnim.CrossFade(pIdle.name);
			}
		}
	}
	private void FaceMum(float nFrame)
	{
		pPos = GameScript.RepeatPos(pPos);
		transform.position = pPos;

		//get turn to face
		Vector3 toMum = pMum.transform.position - pPos;
		pFaceAng = new Vector3(0,Mathf.Atan2(toMum.x, toMum.z) * Mathf.Rad2Deg, 0);
		//turn to face
		pRot = pRot + (pFaceAng - pRot) * nFrame;

		transform.rotation = Quaternion.Euler(pRot);
	}
	private void Grow(float nFrame)
	{
		if(pIsMine)
		{
			// pWait counts down one feed interval. Whether Eat set pFed during that interval
			// decides the outcome when the countdown runs out.
			pWait -= nFrame;
			if(pWait < 0)
			{
				pAge ++;
				UpdateAge();
				pWait = pFeedInterval;
				if(!pFed)
				{
					//if not fed in time, it dies.
					Die();
					PrepareSubmit("gone");
				}
				else if(pAge >= pHowManyFeeds)
				{
				//your chick has grown up.
					Fledge();
					PrepareSubmit("fledged");
				}
				else
				{
				//return to hungry
					GetHungry();
					goodyScript.Feedback("Your Chick is Hungry");
					PrepareSubmit("hungry");
				}
			}
		}
	}
	void GetHungry()
	{
		pFed = false;
		pExcited = 2;
		if(pAudio != null) 
		{
			pAudio.Play();
		}
	}
	void Beg()
	{
		// Within 3 units, a bird of the same species can feed an unfed chick by firing, which
		// costs 10 poo. Feeding only goes ahead when UpdatePoo's result stays above -1.
		if(goodyScript.IsCloser(pPos, 3))
		{
			if(pSpecies == GameScript.gMySpecies && !pFed)
			{
				goodyScript.gWithChick = true;

				if(goodyScript.gFiring)
				{
					if(goodyScript.UpdatePoo(-10) > -1f)
					{
						if(pIsMine)
						{
							goodyScript.Feedback("Your Chick is fed now" );
						}
						else
						{
							goodyScript.Feedback("How Kind!");
						}
						Eat(true);
					}
				}
			}
			// pHello makes the excited flap and sound happen once per approach; it resets when the
			// bird moves out of range.
			if(!pHello)
			{
				pExcited = 2;
				pHello = true;
				if(pAudio != null) 
				{
					pAudio.Play();
				}
			}
		}
		else
		{
			pHello = false;
		}
	}
	void UpdateAge()
	{
		Vector3 scale = pStartScale;
		// Scale grows 4% per age step, compounded, so age 3 gives 1.04^3, about 1.125 times the
		// start scale.
		for(int n = 0; n < pAge; n ++)
		{
			scale *= 1.04f;
		}
		transform.localScale = scale;
	}

	void Eat(bool nIDidIt)
	{
		pFed = true;
		pPecking = 1;
		if(pAudio != null) 
		{
			pAudio.Play();
		}
		// Only a local feed is reported. A feed replayed from NewData passes false, so it is not
		// sent back out.
		if(nIDidIt)
		{
			goodyScript.gPeck = 0.5f;
			PrepareSubmit("fed");
		}
	}
	bool GetMum()
	{
		if(pIsMine)
		{
			pMum = goodyScript.gThis.gameObject;
			return true;
		}
		MUBirdScript bs = MUBirdScript.Find(pID);
		if(bs != null)
		{	
			pMum = bs.gameObject;
			return true;
		}
		return false;
	}

	public void Setup(Hashtable nData)
	{
		pMod = transform.FindChild("chick").gameObject;
		pAudio = GetComponent("AudioSource") as AudioSource;
		pAnim = pMod.GetComponent("Animation") as Animation;

		// The chick id is its mother's bird id. pIsMine compares it with GameScript.gID, and
		// GetMum, Fledge and Die all look the mother up by it.
		pID = (int)nData["chickid"];
		pAge = (int)nData["age"];
		pIsMine = pID == GameScript.gID;
		GetMum();

		pPos = transform.position;


		pRot = new Vector3(0,0,0);
		pSpecies = (string)nData["species"];
		int num = GameScript.GetSpeciesNum(pSpecies);
		transform.localScale = new Vector3(1,1,1) * GameScript.gChickSizes[num];
		pFeedInterval = GameScript.gChickFeedTimes[num];
		pHowManyFeeds = GameScript.gChickFeeds[num];
		
		// Captured after the species size is applied and before UpdateAge, so age growth compounds
		// on top of the species size.
		pStartScale = transform.localScale;
		transform.rotation = Quaternion.Euler(pRot);
		pWait = pFeedInterval;
		gChicks.Add(this);
		UpdateAge();

		for(int i = 0; i < 10; i ++)
		{
			Instantiate(GameScript.gFeatherPrefab, transform.position, Quaternion.identity);
		}
	}

	public void NewData(Hashtable nData)
	{
		int	senderID = (int)nData["birdid"];
		pAge = (int)nData["age"];
		string act = (string)nData["action"];

		MUBirdScript sender = MUBirdScript.Find(senderID);
		switch(act)
		{
			case "fed":
				Eat(false);
				sender.StartPecking(0.5f);
				if(pIsMine)
				{
					goodyScript.Feedback(sender.pName + " kindly fed your chick." );
				}

				break;
			case "hungry":
				GetHungry();
			break;
			case "gone":
			Die();
			break;
			case "fledged":
			Fledge();
			break;
			default:
			break;
		}
		UpdateAge();
	}

	public void PrepareSubmit(string nAction)
	{
		if(GameScript.gMultiPlayer)
		{
			Hashtable vals = new Hashtable();
			vals = MUSScript.VecToHash(vals, transform.position, "p");
			vals.Add("species", pSpecies);
			vals.Add("action", nAction);
			vals.Add("chickid", pID);
			vals.Add("age", pAge);
			
			MUSScript.SubmitChick(vals);
		}
	}
	public static ChickScript NewChick(Hashtable nData)
	{
		Vector3 at = MUSScript.StringToVector3("" + nData["px"],"" + nData["py"], "" + nData["pz"] );
		GameObject clone = Instantiate(gChickPrefab, at, Quaternion.identity) as GameObject;
		ChickScript chick = clone.GetComponent("ChickScript") as ChickScript;
		chick.Setup(nData);
		return chick;
	}

	public static bool TestChicks(Vector3 nWhere, float vDist)
	{
		// Kills only the first chick found within vDist and returns true; false means no chick was
		// that close.
		for(int n = 0; n < gChicks.Count; n ++)
		{
			ChickScript chick = (ChickScript)gChicks[n];

			if(chick != null)
			{
				if((nWhere - chick.pPos).magnitude < vDist)
				{
					chick.Die();
					return true;
				}
			}
		}
		return false;
	}

	public static ChickScript Find(int nID)
	{
			for(int n = 0; n < gChicks.Count; n ++)
		{
			ChickScript chk = (ChickScript)gChicks[n];

			if(chk != null)
			{
				if(chk.GetID() == nID)
				{
					return chk;
				}
			}
		}
		return null;
	}

	public void Fledge()
	{
		// Hands the same id, species, position and an age of 0 to FledglingScript, then removes
		// the chick.
		Hashtable data = new Hashtable();

		data.Add("chickid", pID);
		data.Add("species", pSpecies);
		data.Add("age", 0);
		data = MUSScript.VecToHash(data, pPos, "p");

		if(pIsMine)
		{
			GameScript.UpdateScore(30);
			goodyScript.Feedback("Your Chick has grown up!");
		}
		else
		{
			MUBirdScript mum = MUBirdScript.Find(pID);
			if(mum != null)
			{
				goodyScript.Feedback(mum.pName + "'s chick has grown up!");	
			}
		}

		FledglingScript.NewFledgling(data);
		GameScript.SpitFeathers(pPos);

		Hide();
		Destroy(gameObject);
	}
	public void Die()
	{
		if(pIsMine)
		{
			goodyScript.Feedback("Your chick is gone");	
		}
		else
		{
			MUBirdScript mum = MUBirdScript.Find(pID);
			if(mum != null)
			{
				goodyScript.Feedback(mum.pName + "'s chick is gone");	
			}
		}
	
		// Lifts the feather burst slightly above the chick's position.
		pPos.y += 0.1f;

		GameScript.SpitFeathers(pPos);

		Hide();
	}

	public int	GetID()
	{
		return pID;
	}
	private void Hide()
	{
		// Clears the local bird's gWithChick flag, whichever chick is being removed.
		goodyScript.gWithChick = false;
		int num = gChicks.IndexOf(this, 0);
		if(num != -1)
		{
			gChicks.RemoveAt(num);
		}
		Destroy(gameObject);
	}
	public static void Kill(int nID)
	{
		ChickScript chick = Find(nID);
		if(chick != null)
		{
			chick.Die();
		}
	}

	public static void Reset()
	{
		gChicks = new ArrayList();
		gChickPrefab = Resources.Load("Prefabs/ChickPrefab") as GameObject;
		gSplatPrefab = Resources.Load("Prefabs/EggSplatPrefab") as GameObject;
	}
}
