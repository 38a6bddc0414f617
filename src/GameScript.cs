/*
 * Holds the game's global state and runs a string-driven state machine that loads the chosen
 * landscape, then spawns the player's bird, food, twigs and people. Start resets everything, keeps
 * this object alive across level loads and opens the title level. After that, Update moves gState
 * from "Start game" to "Put stuff in" to "Play". ResetAll rebuilds the shared prefab lists and
 * clears the other scripts' static state. The world wraps on a square of gTileNum by gTileSize
 * units, centred on the player's bird, through RepeatPos, IsRisky and GetOffsetPos.
 */
using UnityEngine;
using System.Collections;

public class GameScript : MonoBehaviour
{
    public static float gTileSize = 16f;
    public static float gTileNum = 10f;

    // Individual Sizes
    public static int gID = 1;
    /// <summary>
    /// Species names. Each per-species array below has seven entries in this same order, and
    /// ResetAll loads the prefab lists in this order too, so an index from GetSpeciesNum picks the
    /// matching entry.
    /// </summary>
    public static string[] gBirdTypes = { "BarnOwl", "Crow", "Eagle", "Pigeon", "Robin", "Seagull", "Starling" };
    public static float[] gBirdSizes = { 0.9f, 0.8f, 1.4f, 0.5f, 0.2f, 1f, 0.3f };
    public static float[] gNestSizes = { 0.7f, 0.6f, 1.3f, 0.5f, 0.3f, 0.6f, 0.4f };
    public static float[] gEggSizes = { 0.7f, 0.6f, 1.3f, 0.5f, 0.3f, 0.7f, 0.4f };
    public static int[] gEggSteps = { 8, 7, 10, 6, 6, 10, 6 };
    public static int[] gEggStepTimes = { 30, 30, 30, 30, 30, 30, 30 };
    public static float[] gChickSizes = { 0.7f, 0.6f, 1.2f, 0.5f, 0.3f, 0.6f, 0.4f };
    public static int[] gChickFeedTimes = { 30, 30, 30, 30, 30, 30, 30 };
    public static int[] gChickFeeds = { 8, 7, 8, 6, 6, 8, 5 };
    public static string[] gLandScapes = { "cityscape", "hillscape", "islands", "snowscape" };
    public static string gLandScape = "City";
    public static bool gTiling = true;

    public static float gMaxDist;
    public static float gMazWid;
    public static float gRiskyDist;

    public static GameScript gThis; // Probably won't need this;
    public static ArrayList gMUBirdPrefabs;
    public static ArrayList gFledgePrefabs;
    public static GameObject gFeatherPrefab;
    public static Texture gCompassTex;

    /// <summary>
    /// Matched by exact text in Update's switch; a value with no matching case leaves Update doing
    /// nothing.
    /// </summary>
    public static string gState;
    public static string gMySpecies;
    public static bool gMultiPlayer = false;

    private static string pName=string.Empty;

    public static goodyScript gGoody;
    public static GUISkin gGUISkin;

    private float pTimer;

    public static int gOldScore = 0, gScore = 0;
    /// <summary>
    /// Adds nhowmuch to gScore and a fixed multiple of it to gOldScore, then returns the new
    /// gScore.
    /// </summary>
    public static int UpdateScore(int nhowmuch)
    {
        gOldScore += nhowmuch * 723;
        gScore += nhowmuch;
        return gScore;
    }
    
    void Start()
    {
        ResetAll();
        // Keeps this object alive when LoadLevel replaces the scene, so its Update keeps driving
        // gState in every later level.
        DontDestroyOnLoad(base.gameObject);
        gThis=this;
	    // With 10 tiles of 16 units, the wrap width is 160 and a position may sit at most 80 units
	    // from the player's bird on each axis.
	    gMazWid = gTileNum * gTileSize;
		gMaxDist = gMazWid / 2f;
        Application.LoadLevel("titles");
    }

    public static void LeaveGame()
    {
        Application.LoadLevel("GameOver");
        gState = "Game over";
    }

    public static string GetName()
    {
        return pName;
    }
	
	public static void SetName( string vName)
	{
		pName = vName;	
	}

    public static void SetID(int vNum)
    {
        gID = vNum;
    }
	
	
    void Update()
    {
        float lTimeChange = Time.deltaTime;
        pTimer += lTimeChange;
        // "Start game" loads the level and moves on to "Put stuff in", and the objects are built
        // only on a later frame, so they land in the new level rather than the old one.
        switch (gState)
        {
            case "Connecting":
                ResetAll();
                gState = "Choose Room";
                break;
            case "FindRoom":
                break;
            case "Start game":
                ResetAll();
                Application.LoadLevel(gLandScape); // Load Level
                gState = "Put stuff in"; // Displayed while waiting for level
				gScore = 0;
				gOldScore = 0;
                break;
            case "Put stuff in":
                BuildGoody();
                BuildTheRest();
                gState = "Play";
                break;
	    case "Play":
                break;
            case "Game Over":
                break;
        }
    }
	
	/// <summary>
	/// Moves nPos by at most one world width per axis to the copy nearest the player's bird,
	/// leaving y alone. With the bird at x = 0, an object at x = 100 differs by more than 80 and
	/// becomes -60.
	/// </summary>
	public static Vector3 RepeatPos(Vector3 nPos)
	{
		Vector3 lPos = nPos   ;
		if(gTiling && gGoody != null)
		{
			Vector3 lDiff = lPos - goodyScript.gPos;
			
			if(lDiff.x > gMaxDist)
			{
			  lPos.x -= gMazWid;	
			}
			else if(lDiff.x < -gMaxDist)
			{
			  lPos.x += gMazWid;	
			}
			
			if(lDiff.z > gMaxDist)
			{
			  lPos.z -= gMazWid;	
			}
			else if(lDiff.z < -gMaxDist)
			{
			  lPos.z += gMazWid;	
			}
		}
		return lPos;
	}
	
	/// <summary>
	/// Returns true within half a tile of the wrap edge, where RepeatPos may soon move the
	/// position: any x or z difference beyond ±72 with the default sizes.
	/// </summary>
	public static bool IsRisky(Vector3 nPos)
	{
		Vector3 lPos = nPos   ;
		if(gTiling && gGoody != null)
		{
			Vector3 lDiff = lPos - goodyScript.gPos;
			if(lDiff.x > gMaxDist - gTileSize/2)
			{
			  return true;
			}
			else if(lDiff.x < -gMaxDist + gTileSize/2)
			{
			  return true;
			}
			
			if(lDiff.z > gMaxDist  - gTileSize/2)
			{
			  return true;
			}
			else if(lDiff.z < -gMaxDist + gTileSize/2)
			{
			  return true;
			}
		}	
		return false;
	}
	
	/// <summary>
	/// Same wrap as RepeatPos but measured from nClosePos, so a target moves to the side of the
	/// seam nearest that point; it still needs gGoody to be set.
	/// </summary>
	public static Vector3 GetOffsetPos(Vector3 nPos, Vector3 nClosePos)
	{
		Vector3 lPos = nPos;
		if(gTiling && gGoody != null)
		{
			Vector3 lDiff = lPos - nClosePos;
			
			if(lDiff.x > gMaxDist)
			{
			  lPos.x -= gMazWid;	
			}
			else if(lDiff.x < -gMaxDist)
			{
			  lPos.x += gMazWid;	
			}
			
			if(lDiff.z > gMaxDist)
			{
			  lPos.z -= gMazWid;	
			}
			else if(lDiff.z < -gMaxDist)
			{
			  lPos.z += gMazWid;	
			}
		}
		return lPos;
	}
   
   /// <summary>
   /// Setting gGoody is what switches on the wrapping in RepeatPos, IsRisky and GetOffsetPos.
   /// </summary>
   private void BuildGoody()
   {
   		Object lBirdObj = Resources.Load("Prefabs/Birds/" + gMySpecies+ "prefab");
        GameObject lGoodyObject = (GameObject)(Instantiate(lBirdObj, new Vector3(0, 10f, 0), Quaternion.identity));
		gGoody = (goodyScript)lGoodyObject.GetComponent("goodyScript");
   }
   
   private void BuildTheRest()
   {
   		FoodScript.NewFood();
		FoodVegScript.NewFood();
		FoodMeatScript.NewFood();
   		twigScript.NewTwig();
		if(!gMultiPlayer)
		{
			for(int lChof = 0; lChof < 10; lChof++)
			{
				NewPerson();
			}
		}
		else
		{
   			NewPerson();
		}
	}
   
   private void NewPerson()
   {
   		Hashtable lPerson = new Hashtable();
   		lPerson.Add("folkid" ,  gID);
   		lPerson.Add("px" , "0");
   		lPerson.Add("py" , "10");
   		lPerson.Add("pz" , "0");
   		lPerson.Add("dirnx" , "1");
   		lPerson.Add("dirny" , "0");
   		lPerson.Add("dirnz" , "0"); 
   		lPerson.Add("mom" , 4); 

   		// One branch always replaces this start value. Repeated names weight the pick: on islands
   		// a tourist comes up two times in three.
   		string[] lTypes= new string[]{"Traf" };
		if(gLandScape == "cityscape")
		{ 	// City
    		lTypes= new string[]{"Traf", "Suit"};
		}
		else if(gLandScape == "islands")
		{ 	// Islands
    		lTypes= new string[]{"Suit","Tourist", "Tourist"};
		}
		else
		{ 	// Hills & snow
    		lTypes= new string[]{"Hunt", "Hunt", "Suit"};
		}

   		int lRand = Random.Range(0, lTypes.Length);
   		lPerson.Add("type", lTypes[lRand]); 
   		
   		folkScript lFolk = folkScript.NewFolk(lPerson);
		lFolk.ReLocate();
   }
   
	/// <summary>
	/// A missing resource leaves a null entry in a prefab list.
	/// </summary>
	public static void ResetAll()
	{
		gMUBirdPrefabs = new ArrayList();
		gFledgePrefabs = new ArrayList();
        for (int z = 0; z < gBirdTypes.Length; z++)
        {
            string zStr = gBirdTypes[z];
            gMUBirdPrefabs.Add(Resources.Load("Prefabs/Birds/" + zStr + "MUPrefab") as GameObject);
            gFledgePrefabs.Add(Resources.Load("Prefabs/Birds/" + zStr + "FledgePrefab") as GameObject);
        }
        gCompassTex= Resources.Load("Textures/TreatArrow") as Texture;
        gFeatherPrefab = Resources.Load("Prefabs/FeatherPrefab") as GameObject;
		
		FoodScript.Reset();
		FoodVegScript.Reset();
		FoodMeatScript.Reset();
		FledglingScript.Reset();
		PooScript.Reset();
		EggScript.Reset();
		ChickScript.Reset();
		NestScript.Reset();
		folkScript.Reset();
		MUBirdScript.Reset();
		twigScript.ResetTwigs();
		
	    BinScript.gBins = new BinScript[0];
	    gScore = 0;
	    gOldScore = 0;
	}
	
	/// <summary>
	/// On a miss, the returned RaycastHit keeps its default with a null collider, and HideTreat
	/// tests for that.
	/// </summary>
	public static RaycastHit MyRaycast(Vector3 nPos, Vector3 nDir)
	{
		RaycastHit lOutHit;
		Physics.Raycast(nPos, nDir, out lOutHit);
		return lOutHit;
	}

	public static RaycastHit MyRaycastNoTrees(Vector3 nPos, Vector3 nDir)
	{
		// Mask value 1 selects layer 0 only, so colliders on other layers are ignored.
		LayerMask lMask = 1; // Default layer only
        RaycastHit lOutHit;
        Physics.Raycast(nPos, nDir, out lOutHit, 10000.0f, lMask.value);
		return lOutHit;
	}
	
	/// <summary>
	/// Casts down from height 500 at random tile positions within nDist tiles, wrapped near the
	/// bird. Returns the hit point lifted 0.01 along the normal, then the normal itself.
	/// </summary>
	public static Vector3[] HideTreat(int nDist)
	{		
		Vector3[] lReturn = { new Vector3(0, 0, 0), new Vector3(0, 1, 0) };
		
        for (int lChof = 0; lChof < 6; lChof++)
        {
        	Vector3 lPos = RepeatPos( 
        		new Vector3(Random.Range( -nDist, nDist) * gTileSize, 500f,  Random.Range( -nDist, nDist)* gTileSize ));
            RaycastHit lHit = MyRaycastNoTrees(lPos, new Vector3(0, -1, 0));
			// The counter goes back to 0 on each pass, so sampling continues until a ray hits a
			// surface above y = -1; setting the counter to 6 then ends the loop.
			lChof = 0;
			if(lHit.collider != null)
			{ 
				if(lHit.point.y > -1)
				{
					lReturn[1] = lHit.normal;
					lReturn[0] = lHit.point + lReturn[1] *.01f;
					lChof = 6;
				}
			}
        }
		return lReturn;
	}

    public static bool ICanEat(string nType)
    {
        string[] lWhich = { };
        if (nType == "Omni")
        {
            lWhich = new string[] { "Seagull", "Pigeon", "Crow", "Pigeon", "Robin", "Starling" };
        } else if (nType == "Veg")
        {
            lWhich = new string[] { "Crow", "Pigeon", "Robin", "Starling" };
        } else if (nType == "Meat")
        {
            lWhich = new string[] { "BarnOwl", "Crow", "Eagle", "Seagull" };
        }
        for (int zf = 0; zf < lWhich.Length; zf++)
        {
            // I might be able to eat some food!
            if (gMySpecies == lWhich[zf])
            {
                // I am such an eater!
                return true;
            }
        }
        // Sorry not for me!
        return false;
    }

    /// <summary>
    /// Returns -1 when no name matches exactly.
    /// </summary>
    public static int GetSpeciesNum(string vSpecies)
    {
        int lReturn = -1;
        for (int lChoo = 0; lChoo < gBirdTypes.Length; lChoo++)
        {
            if (gBirdTypes[lChoo] == vSpecies)
            {
                lReturn = lChoo;
            }
        }
        return lReturn;
    }

    public static void SpitFeathers(Vector3 nPos)
    {
        for (int zf = 0; zf < 10; zf++)
        {
            Instantiate(gFeatherPrefab, nPos, Quaternion.identity);
        }
    }
}
