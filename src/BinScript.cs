/*
 * Bins the bird can rake through. Each bin registers itself in a shared static array and keeps its
 * position wrapped by GameScript.RepeatPos. When the bird comes within pCloseEnough, the bin draws
 * one random outcome that feeds the bird, gives it a twig or hurts it. In multiplayer the outcome
 * is sent with the bin's index, and other clients replay the sound and trash burst through
 * TriggerBin using that index.
 */
using UnityEngine;

public class BinScript : MonoBehaviour
{
	public static BinScript[] gBins;
	public int pID;

	public float pTimer;
	public float pCloseEnough;
	public AudioSource pAudio;
	private string[] pPrizes = new string[] { "found something edible", "found a twig", "got caught on some string", "got caught on some plastic" };
	private bool pWasIn;
	private Vector3 pPos;

	public static GameObject gTrashPrefab;

	void Start () 
	{
		gTrashPrefab = Resources.Load("Prefabs/TrashPrefab") as GameObject;
		pPos = transform.position;
		pWasIn = false;


		// Each Start grows the array by one, so pID is this bin's index in gBins, and TriggerBin
		// depends on that index.
		if(gBins == null)
		{
			gBins = new BinScript[0];
		}
		pID = gBins.Length;
		BinScript[] newer = new BinScript[gBins.Length + 1];
		gBins.CopyTo(newer, 0);
		newer[gBins.Length] = this;
		gBins = newer;
	}

	void Update () 
	{
		pPos = GameScript.RepeatPos(pPos);
		transform.position = pPos;
		float frame = Time.deltaTime;

	
		// Being in range keeps resetting the 5-second timer. pWasIn only clears once the bird has
		// been away for the whole 5 seconds, so leaving and returning within that time does not
		// draw again.
		if(goodyScript.IsCloser(pPos, pCloseEnough))
		{
			pTimer = 5f;
			if(!pWasIn)
			{
				LuckyDip();
			}
			pWasIn = true;
		}
		else
		{
			if(pTimer > 0)
			{
				pTimer -= frame;
			}
			else
			{
				pWasIn = false;
			}
		}
	}
	void LuckyDip()
	{
		int pLuck = Random.Range(0, pPrizes.Length);
		string what = pPrizes[pLuck];

		switch(what)
		{

		case "found something edible":
			goodyScript.UpdatePoo(20);
			GameScript.UpdateScore(20);
			goodyScript.Feedback("you found something edible from a bin.");
			break;
		case "found a twig":
			goodyScript.gHaveTwig = true;
			GameScript.UpdateScore(20);
			goodyScript.Feedback("you found some twigs in a bin.");
			break;
		case "got caught on some string":
			goodyScript.Hurt("got caught on some string from a bin.");
			break;
		case "got caught on some plastic":
			goodyScript.Hurt("got caught on some plastic from a bin.");
			break;
		}

		goodyScript.gPeck = 1;

		if(GameScript.gMultiPlayer)
		{
			MUSScript.SubmitBinRake(what, pID);
		}
		Trigger();

	}

	public void Trigger()
	{
		pAudio.Play();
		for(int n = 0; n < 5; n ++)
		{
			Instantiate(gTrashPrefab, transform.position, Quaternion.identity);
		}
	}

	public static void	TriggerBin(int nID)
	{
		gBins[nID].Trigger();
	}
}
