/*
 * Keeps each player's nest in the scene, whose twig count shows nest pieces, decays for the owner,
 * and is kept in step through MUSScript nest events. Reset must run first, because it creates the
 * shared gNests registry and loads the prefab that NewNest uses. Receivers build nests with
 * NewNest and apply updates with NewData. Locally, Update adds a twig carried by the player, and
 * the owner's timer removes twigs, sending "uptwig", "downtwig" or "lost". A nest's id equals its
 * owner's player id.
 */
using UnityEngine;
using System.Collections;

public class NestScript : CompassScript {

	public AudioSource gMyAudioSource;
	public GameObject[] gNestBits;

	public string pSpecies;

	public Vector3 pPos;
	private int pState;
	private int pID;
	private float pWait;
	
	private bool pIsMine = false;

	/// <summary>
	/// Seconds between twig losses on the owner's nest.
	/// </summary>
	static private int gTwigLife = 120;

	public static ArrayList gNests;
	private static GameObject gNestPrefab;

	public int getID()
	{
		return pID;
	}

	public bool IsReady()
	{
		// A nest counts as ready once it holds four or more twigs.
		return pState >= 4;
	}

	/// <summary>
	/// Plays the sound on every call, even with 0. Piece i is shown when the state is at least i,
	/// and piece 0 is never toggled. Example: a state of 2 with five pieces shows pieces 1 and 2
	/// and hides 3 and 4.
	/// </summary>
	public void UpdateTwigs( int vNum)
	{
		gMyAudioSource.Play();
		pState += vNum;

		for ( int i = 1; i < gNestBits.Length; i++)
		{
			if (pState >= i)
			{
				gNestBits[i].active = true;
			}
			else
			{
				gNestBits[i].active = false;
			}
		}
	}

	/// <summary>
	/// The state is taken from the sender, and the acting bird is found by "birdid". A "lost"
	/// action also removes this nest.
	/// </summary>
	public void NewData(Hashtable nData)
	{
		int vUptwigerID = (int)nData["birdid"];
		MUBirdScript vUptwiger = MUBirdScript.Find(vUptwigerID);

		pState = (int)nData["state"];
		UpdateTwigs( 0);

		string vAction = (string)nData["action"];

		switch( vAction)
		{
			case "uptwig":

				vUptwiger.StartPecking( 0.5f);

				if (pIsMine)
				{
					goodyScript.Feedback( vUptwiger.pName+"helped your nest");
				}
			break;

			case "downtwig":
				UpdateTwigs( 0);
			break;

			case "lost":
				goodyScript.Feedback( vUptwiger.pName+" has lost their nest");
				Die();
			break;
		}
	}

	/// <summary>
	/// Sends only in multiplayer. "newnest" adds the position, rotation and species that NewNest on
	/// receivers needs.
	/// </summary>
	public void PrepareSubmit(string nAction)
	{
		Vector3 rot = transform.rotation.eulerAngles;

		if (GameScript.gMultiPlayer)
		{
			Hashtable evData = new Hashtable();
			evData.Add("action", nAction);
			evData.Add("nestid", pID);
			evData.Add("state", pState);

			if (nAction == "newnest")
			{
				evData = MUSScript.VecToHash(evData, transform.position, "p");
				evData = MUSScript.VecToHash(evData, rot, "r");

				evData.Add("species", pSpecies);
			}

			MUSScript.SubmitNest(evData);
		}
	}

	/// <summary>
	/// Removes the fledgling, egg and chick stored under this nest's id before destroying the nest.
	/// </summary>
	public void Die()
	{
		FledglingScript.Kill( pID);
		EggScript.Kill(pID);
		ChickScript.Kill(pID);
		
		if (pIsMine)
		{
			goodyScript.Feedback("Your nest is broken!");
		}
		Hide();
	}

	/// <summary>
	/// Runs only for the owner. Example: a state of 1 drops to 0 after 120 seconds and sends
	/// "downtwig"; 120 seconds later it reaches -1, which sends "lost" and removes the nest. A nest
	/// with no twigs is therefore lost after 120 seconds.
	/// </summary>
	private void NestTimer(float nFrame)
	{
		if (pIsMine)
		{
			pWait -= nFrame;

			if (pWait < 0.0f)
			{
				pWait = gTwigLife;
				UpdateTwigs(-1);

				if (pState == -1)
				{
					PrepareSubmit("lost");
					Die();
				}
				else
				{
					PrepareSubmit("downtwig");
				}
			}
		}
	}

	void Update()
	{
		float nFrame = Time.deltaTime;
		NestTimer(nFrame);
		
		pPos = GameScript.RepeatPos( pPos);
		transform.position = pPos;

		// Within 0.4 of the player while a twig is carried, the twig is used up, added here and
		// sent as "uptwig".
		if ( goodyScript.IsCloser( pPos, 0.4f) && goodyScript.gHaveTwig == true)
		{
			goodyScript.gHaveTwig = false;
			UpdateTwigs( 1);
			PrepareSubmit( "uptwig");

			goodyScript.gPeck = 0.5f;

			if (pIsMine)
			{
				// The message depends on the state after the twig was added.
				if (pState > 4)
				{
					goodyScript.Feedback("Nest Strengthened!");
				}
				else if (pState == 4)
				{
					goodyScript.Feedback("Nest complete!");
				}
				else
				{
					goodyScript.Feedback("Twigs added!");
				}
			}
			else
			{
				goodyScript.Feedback("How kind!");
			}
		}
	}

	void Hide()
	{
		// Removes this nest from the registry before destroying its object, so FindNest no longer
		// returns it.
		int vNestNum = NestScript.gNests.IndexOf( this, 0);
		
		if (vNestNum != -1)
		{
			NestScript.gNests.RemoveAt(vNestNum);
		}
		
		GameObject.Destroy(this.gameObject);
	}

	public static void Reset()
	{
		gNests = new ArrayList();
		gNestPrefab = Resources.Load("Prefabs/nestPrefab") as GameObject;
	}

	public static NestScript NewNest( Hashtable nData)
	{
		int nNestid = (int)nData["nestid"];
		string nSpecies = (string)nData["species"];

		Vector3 nPos= MUSScript.StringToVector3( ""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		Vector3 nRot = MUSScript.StringToVector3( ""+nData["rx"], ""+nData["ry"], ""+nData["rz"]);

		//make the new twigger
		GameObject nestObject =
			Instantiate ( gNestPrefab, 
			             nPos, 
			             Quaternion.Euler( nRot)) as GameObject;     
		
		// Species not found leave the prefab's own scale.
		int speciesNum = GameScript.GetSpeciesNum( nSpecies);
		if (speciesNum > -1)
		{
			nestObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f)*GameScript.gNestSizes[speciesNum];
		}
	
		NestScript nestScript = nestObject.GetComponent("NestScript") as NestScript;

		nestScript.pID = nNestid;
		// The compass arrow and ownership are on only when the nest id matches the local gID.
		nestScript.pArrowOn = nestScript.pIsMine = nNestid == GameScript.gID;
		nestScript.pSpecies = nSpecies;
		nestScript.pPos = nPos;

		// Starts at 0 whatever state was sent; OnEvent's following NewData call restores the sent
		// state.
		nestScript.pState = 0;
		nestScript.UpdateTwigs(0);
		
		nestScript.pWait = gTwigLife;

		gNests.Add( nestScript);

		return nestScript;
	}

	public static NestScript FindNest( int nID)
	{
		for (int i = 0; i < gNests.Count; i++)
		{
			NestScript nNest = (NestScript)gNests[i];

			if (nNest.getID() == nID)
			{
				return nNest;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the zero vector when no nest has that id.
	/// </summary>
	public static Vector3 WheresMyNest( int nID)
	{
		for ( int i =0; i < gNests.Count; i++)
		{
			NestScript nNest = (NestScript)( gNests[i]);

			if (nNest.getID() == nID)
			{
				return nNest.transform.position;
			}
		}
		return new Vector3( 0, 0, 0);
	}

}
