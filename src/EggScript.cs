/*
 * Eggs that either fall until they reach their low height and splat, or sit in a nest and must be
 * warmed by a nearby bird once in every incubation period. Only the owning client runs the
 * incubation clock and decides whether the egg hatches or breaks. Each change goes out through
 * PrepareSubmit, and other clients apply it in NewData. All live eggs sit in the static gEggs list
 * created by Reset, which must run before any Setup. Hatch passes the egg's id, species and
 * position to ChickScript.NewChick.
 */
using UnityEngine;
using System.Collections;

public class EggScript : MonoBehaviour
{
	public Material gBarnOwlEggMaterial;
	public Material gPigeonEggMaterial;
	public Material gSeagullEggMaterial;
	public Material gCrowEggMaterial;
	public Material gStarlingEggMaterial;
	public Material gEagleEggMaterial;
	public Material gRobinEggMaterial;

		
	public bool		pNested;
	public Vector3	pPos;
	private string	pEggType;
	private int		pAge;
	private int		pIncSteps;
	private int		pIncLengths;
	private float	pIncTotal;
	private float	pIncSoFar;
	private Vector3	pRot;
	private int		pID;
	private bool	pWarm;
	private bool	pIsMine;

	private float	pWait = 1;
	private float pLow = -2000f;

	public static GameObject	gEggPrefab;
	public static GameObject	gSplatPrefab;
	public static ArrayList		gEggs;
	
	public 		string			pSpecies;
	private Vector3 pMom = new Vector3(0,-10.0f,0);

	public void Setup(Hashtable nData)
	{
		pID = (int)nData["eggid"];
		pIsMine = pID == GameScript.gID;

		pLow = MUSScript.StringToFloat("" + nData["low"]);

		pPos = transform.position;
		pRot = new Vector3(0,0,0);
		pSpecies = (string)nData["species"];

		pEggType = (string)nData["eggtype"];


		// Defaults used when the species is not found; otherwise the per-species tables replace
		// them.
		pIncLengths = 30;
		pIncSteps = 6;

		MeshRenderer mr = gameObject.GetComponent("MeshRenderer") as MeshRenderer;
		// Indexed by the species number from GetSpeciesNum, so this order must follow the same
		// numbering as GameScript's egg tables.
		Material[] mats = { gBarnOwlEggMaterial, gCrowEggMaterial, gEagleEggMaterial, gPigeonEggMaterial, gRobinEggMaterial, gSeagullEggMaterial, gStarlingEggMaterial };
		
		int num = GameScript.GetSpeciesNum(pSpecies);
		if(num > -1)
		{
			gameObject.transform.localScale = new Vector3(1,1,1) * GameScript.gEggSizes[num];
			pIncLengths = GameScript.gEggStepTimes[num];
			pIncSteps = GameScript.gEggSteps[num];
			mr.material = mats[num];
		}

		if(pEggType == "falling")
		{
			transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
		}
		else
		{
			transform.rotation = Quaternion.Euler(pRot);
		}

		pAge = 0;
		pWait = pIncLengths;
		pIncSoFar = 0;
		gEggs.Add(this);

	}

	public void NewData(Hashtable nData)
	{
		int	senderID = (int)nData["birdid"];

		string act = (string)nData["action"];

		MUBirdScript sender = MUBirdScript.Find(senderID);
		switch(act)
		{
			// A warming sent by another bird; on the owner's client that bird is thanked by name.
			case "warming":
				pWarm = true;

				if(pIsMine)
				{
					goodyScript.Feedback(sender.pName + " kindly warmed your egg." );
				}
				
				break;
			case "cooling":
				pWarm = false;
				break;
			case "broken":
			Die();
			break;
			case "hatched":
			Hatch();
			break;
			case "loseNest":
			Die();
			break;
			default:
			break;
		}
	}

	public int	GetID()
	{
		return pID;
	}
	public void PrepareSubmit(string nAction)
	{
		if(GameScript.gMultiPlayer)
		{
			Hashtable vals = new Hashtable();
			vals = MUSScript.VecToHash(vals, pPos, "p");
			vals.Add("low", MUSScript.FloatToString(pLow));
			vals.Add("species", pSpecies);
			vals.Add("action", nAction);
			vals.Add("eggtype", pEggType);
			vals.Add("eggid", pID);
			
			MUSScript.SubmitEgg(vals);
		}
	}
	void Update () 
	{
		float frame = Time.deltaTime;
		pIncSoFar += frame;

		if(pEggType == "nested")
		{
			Gestate(frame);
		}
		else
		{
			Fall(frame);
		}
		pPos = GameScript.RepeatPos(pPos);
		transform.position = pPos;
	}

	private void Gestate(float nFrame)
	{
		Incubate();
		if(pWarm)
		{
			// Wobble amplitude grows with age. At age 3 of 6 steps the egg swings up to 1.5
			// degrees, on sines of 19 and 13 radians per second.
			float swing = (((float)pAge/pIncSteps) * 3f);
			float wobbleX = (Mathf.Sin(pIncSoFar * 19) * swing);
			float wobbleZ = (Mathf.Sin(pIncSoFar * 13) * swing);
			transform.rotation = Quaternion.Euler(new Vector3( wobbleX, 0, wobbleZ));
		}

		if(pIsMine)
		{
			// Each period of pIncLengths seconds ages the egg one step. If it was warmed during
			// the period it cools and may hatch; if not, it breaks. With 6 steps of 30 seconds, it
			// needs warming in every period and hatches after about 180 seconds.
			pWait -= nFrame;
			if(pWait < 0)
			{
				pAge ++;
				pWait = pIncLengths;
				if(pWarm)
				{
					pWarm = false;
					if(pAge >= pIncSteps)
					{
						Hatch();
						PrepareSubmit("hatched");
					}
					else
					{
						goodyScript.Feedback("Your Egg is cooling down");
						PrepareSubmit("cooling");
					}
				}
				else
				{
					Die();
					PrepareSubmit("broken");
				}
			}
		}
	}

	void Incubate()
	{
		// Warms only once per period: the !pWarm test blocks repeat messages until the period ends
		// and cools the egg.
		if(goodyScript.IsCloser(pPos, 3) && !pWarm)
		{
			if(pIsMine)
			{
				goodyScript.Feedback("Your Egg is warm now" );
			}
			else
			{
				goodyScript.Feedback("This Egg is warm now");	
			}
			PrepareSubmit("warming");
			pWarm = true;
		}
	}

	void Fall(float nFrame)
	{
		if(pPos.y > pLow)
		{
			// Speed changes per frame, not per second. Each frame subtracts 1 and then keeps 99%,
			// so -10 becomes -10.89, and the speed approaches -99, where v equals (v-1)*0.99.
			pMom.y -= 1;
			pMom.y *= 0.99f;

			pPos = pPos + pMom * nFrame;
		}
		else
		{
			Die();
		}
	}

	private void Hide()
	{
		int num = gEggs.IndexOf(this, 0);
		if(num != -1)
		{
			gEggs.RemoveAt(num);
		}
	}

	public static void Reset()
	{
		gEggs = new ArrayList();
		gEggPrefab = Resources.Load("Prefabs/eggPrefab") as GameObject;
		gSplatPrefab = Resources.Load("Prefabs/EggSplatPrefab") as GameObject;
	}
	
	public static EggScript NewEgg(Hashtable nData)
	{
		Vector3 at = MUSScript.StringToVector3("" + nData["px"],"" + nData["py"], "" + nData["pz"] );
		GameObject clone = Instantiate(gEggPrefab, at, Quaternion.identity) as GameObject;
		EggScript egg = clone.GetComponent("EggScript") as EggScript;
		egg.Setup(nData);
		return egg;
	}
	public static bool TestEggs(Vector3 nWhere, float vDist)
	{
		for(int n = 0; n < gEggs.Count; n ++)
		{
			EggScript egg = (EggScript)gEggs[n];
			if(egg != null)
			{
				// Only falling eggs can be hit here; nested eggs are skipped. The loop stops at
				// the first egg within vDist.
				if(egg.pEggType != "nested")
				{
					if((nWhere - egg.pPos).magnitude < vDist)
					{
						egg.Die();
						return true;
					}
				}
			}
		}
		return false;
	}
	public static EggScript Find(int nID)
	{
		for(int n = 0; n < gEggs.Count; n ++)
		{
			EggScript egg = (EggScript)gEggs[n];
			if(egg != null)
			{
				if(egg.GetID() == nID)
				{
					return egg;
				}
			}
		}
		return null;
	}


	public void Hatch()
	{
		Hashtable data = new Hashtable();

		// The chick takes the egg's id, which is also the mother's bird id.
		data.Add("chickid", pID);
		data.Add("species", pSpecies);
		data.Add("low", MUSScript.FloatToString(pLow));
		data.Add("age", 0);
		data = MUSScript.VecToHash(data, pPos, "p");

		ChickScript.NewChick(data);

		if(pIsMine)
		{
			GameScript.UpdateScore(60);
			goodyScript.Feedback("Your Egg has hatched");
		}
		else
		{
			MUBirdScript mum = MUBirdScript.Find(pID);
			if(mum != null)
			{
				goodyScript.Feedback(mum.pName + "'s Egg has hatched");	
			}
		}

		GameScript.SpitFeathers(pPos);

		Hide();
		Destroy(gameObject);
	}
	public void Die()
	{
		// Only nested eggs show a broken message; a falling egg just splats.
		if(pEggType == "nested")
		{
			if(pIsMine)
			{
				goodyScript.Feedback("Your Egg is broken");
			}
			else
			{
				MUBirdScript mum = MUBirdScript.Find(pID);
				if(mum != null)
				{
					goodyScript.Feedback(mum.pName + "'s Egg is broken");
				}
			}
		}
		// Drops the egg to its low height and nudges z before placing the splat there.
		pPos.y = pLow;
		pPos.z += 0.1f;
		transform.rotation = Quaternion.Euler(pRot);
		transform.position = pPos;
		Instantiate(gSplatPrefab, transform.position, transform.rotation);
		Hide();
		Destroy(gameObject);
	}

	public static void Kill(int nID)
	{
		EggScript egg = Find(nID);
		if(egg != null)
		{
			egg.Die();
		}
	}
}
