// Stand-in for the game's Unity scenes and prefabs (engine files, not written here): each scene and
// prefab reduced to the objects, components, children and field values that the scripts read,
// registered with the engine stand-in. Art is blank: empty meshes, textures, materials and clips
// that carry only their names.
using System;
using UnityEngine;

public static class Assets
{
	public const string FirstScene = "loader";

	static Texture Tex(string nName) { return new Texture { name = nName }; }
	static AudioClip Clip(string nName) { return new AudioClip { name = nName }; }
	static Material Mat(string nName) { return new Material { name = nName }; }

	static GameObject Make(string nName, Vector3 nPos, params Type[] nParts)
	{
		GameObject lObj = new GameObject(nName);
		lObj.transform.position = nPos;
		foreach (Type t in nParts) lObj.AddComponent(t);
		return lObj;
	}

	static GameObject Child(GameObject nParent, string nName, params Type[] nParts)
	{
		GameObject lChild = Make(nName, nParent.transform.position, nParts);
		lChild.transform.parent = nParent.transform;
		return lChild;
	}

	static T Get<T>(GameObject nObj) where T : Component { return nObj.GetComponent<T>(); }
	static GameObject Load(string nPath) { return (GameObject)Resources.Load(nPath); }
	static Vector3 At(float nX, float nY, float nZ) { return new Vector3(nX, nY, nZ); }

	public static void Register()
	{
		Engine.Scene(FirstScene, () =>
		{
			Make("Game", At(0, 0, 0), typeof(GameScript), typeof(MUSScript), typeof(ProfanityScript));
			Get<SplashScript>(Make("Splash", At(0, 0, 0), typeof(SplashScript))).pCover = Tex("cover");
		});
		Engine.Scene("titles", () =>
		{
			Make("Main Camera", At(0, 0, -10), typeof(Camera));
			FrontMenuScript lMenu = Get<FrontMenuScript>(Make("Menu", At(0, 0, 0), typeof(FrontMenuScript)));
			lMenu.gGUISkin = new GUISkin();
			lMenu.gCover = Tex("cover"); lMenu.gTextBack = Tex("textback"); lMenu.gMelvatro = Tex("logo");
			lMenu.gTitle = Tex("title"); lMenu.gLiteTex = Tex("lite");
		});
		Engine.Scene("GameOver", () =>
		{
			GameOverScript lOver = Get<GameOverScript>(Make("GameOver", At(0, 0, 0), typeof(GameOverScript)));
			lOver.gCover = Tex("cover"); lOver.gTextBack = Tex("textback"); lOver.gMelvatro = Tex("logo"); lOver.gTitle = Tex("title");
		});
		Engine.Scene("cityscape", () =>
		{
			Land();
			for (int i = 0; i < 2; i++)
			{
				GameObject lCar = Make("Car", At(-40 + i * 60, 0.5f, 10 - i * 30), typeof(CarScript));
				lCar.transform.rotation = Quaternion.Euler(0, 90 + i * 180, 0);
				Get<CarScript>(lCar).pCollisionRadius = 1.5f;
				Child(lCar, "wheels1"); Child(lCar, "wheels2");
			}
			for (int i = 0; i < 4; i++) Make("Building", At(-30 + i * 20, 5, 40), typeof(BuildingScript));
			Make("Poster", At(15, 2, -10), typeof(PosterScript));
			Make("Poster", At(-15, 2, 25), typeof(PosterScript));
		});
		Engine.Scene("hillscape", () =>
		{
			Land();
			for (int i = 0; i < 6; i++)
			{
				GameObject lTree = Make("Tree", At(-50 + i * 20, 3, 30 - i * 12), typeof(MeshRenderer), typeof(TreeScript));
				Get<MeshRenderer>(lTree).materials = new Material[] { Mat("bark"), Mat("leaves") };
			}
		});
		Engine.Scene("islands", () =>
		{
			Land();
			SeaScript lSea = Get<SeaScript>(Make("Sea", At(0, 0.3f, 0), typeof(SeaScript)));
			lSea.pWaveMagnitude = 0.1f;
			lSea.pWaveSpeed = 1;
		});
		Engine.Scene("snowscape", () =>
		{
			Land();
			SnowFlakeScript lSnow = Get<SnowFlakeScript>(Make("Snow", At(0, 0, 0), typeof(SnowFlakeScript)));
			lSnow.pMaxDist = 20; lSnow.pSpin = 30; lSnow.pHowMany = 20;
			lSnow.pPrefab = Load("Prefabs/SnowFlakePrefab");
		});

		foreach (string lSpecies in GameScript.gBirdTypes)
		{
			string s = lSpecies;
			Engine.Resource("Prefabs/Birds/" + s + "prefab", () =>
			{
				GameObject lBird = Make(s, At(0, 0, 0), typeof(goodyScript), typeof(Animation), typeof(AudioSource));
				Get<goodyScript>(lBird).gOuchSound = Clip("ouch");
				Get<goodyScript>(lBird).pDial = Tex("dial");
				Child(lBird, "Model", typeof(MeshRenderer));
				return lBird;
			});
			Engine.Resource("Prefabs/Birds/" + s + "MUPrefab", () =>
			{
				GameObject lBird = Make(s + "MU", At(0, 0, 0), typeof(Animation), typeof(AudioSource), typeof(MUBirdScript));
				MUBirdScript lScript = Get<MUBirdScript>(lBird);
				lScript.pSize = 1.5f; lScript.pFlapHardSpeed = 2; lScript.pFlapSoftSpeed = 1;
				lScript.gOuchSound = Clip("ouch"); lScript.gTalkSound = Clip("talk"); lScript.gFlapSound = Clip("flap");
				return lBird;
			});
			Engine.Resource("Prefabs/Birds/" + s + "FledgePrefab", () =>
			{
				GameObject lBird = Make(s + "Fledgling", At(0, 0, 0), typeof(AudioSource), typeof(FledglingScript));
				Child(lBird, "Model", typeof(Animation));
				return lBird;
			});
		}
		Engine.Resource("Prefabs/FoodPrefab", () => Food(typeof(FoodScript), "chips", "bread", "worms"));
		Engine.Resource("Prefabs/FoodVegPrefab", () => Food(typeof(FoodVegScript), "seeds", "berries", "crumbs"));
		Engine.Resource("Prefabs/FoodMeatPrefab", () => Food(typeof(FoodMeatScript), "mice", "fish", "voles"));
		Engine.Resource("Prefabs/TwigPrefab", () =>
		{
			GameObject lTwig = Make("Twig", At(0, 0, 0), typeof(MeshRenderer), typeof(twigScript));
			twigScript lScript = Get<twigScript>(lTwig);
			lScript.pHideWell = 3; lScript.pCloseEnough = 1.5f; lScript.pArrowColour = new Color(0.6f, 0.4f, 0.2f);
			return lTwig;
		});
		Engine.Resource("Prefabs/RustlePrefab", () => Leftover("Rustle", 1));
		Engine.Resource("Prefabs/PooSplatPrefab", () => Leftover("PooSplat", 10));
		Engine.Resource("Prefabs/EggSplatPrefab", () => Leftover("EggSplat", 10));
		Engine.Resource("Prefabs/pooPrefab", () =>
		{
			GameObject lPoo = Make("Poo", At(0, 0, 0), typeof(PooScript));
			Get<PooScript>(lPoo).gSplatPrefab = Load("Prefabs/PooSplatPrefab");
			return lPoo;
		});
		Engine.Resource("Prefabs/eggPrefab", () =>
		{
			GameObject lEgg = Make("Egg", At(0, 0, 0), typeof(MeshRenderer), typeof(EggScript));
			EggScript e = Get<EggScript>(lEgg);
			e.gBarnOwlEggMaterial = Mat("BarnOwlEgg"); e.gCrowEggMaterial = Mat("CrowEgg"); e.gEagleEggMaterial = Mat("EagleEgg");
			e.gPigeonEggMaterial = Mat("PigeonEgg"); e.gRobinEggMaterial = Mat("RobinEgg"); e.gSeagullEggMaterial = Mat("SeagullEgg");
			e.gStarlingEggMaterial = Mat("StarlingEgg");
			return lEgg;
		});
		Engine.Resource("Prefabs/nestPrefab", () =>
		{
			GameObject lNest = Make("Nest", At(0, 0, 0), typeof(AudioSource), typeof(NestScript));
			NestScript n = Get<NestScript>(lNest);
			n.gMyAudioSource = Get<AudioSource>(lNest);
			n.pArrowColour = new Color(0.4f, 0.3f, 0.1f);
			n.gNestBits = new GameObject[6];
			for (int i = 0; i < n.gNestBits.Length; i++) n.gNestBits[i] = Child(lNest, "bit" + i, typeof(MeshRenderer));
			return lNest;
		});
		Engine.Resource("Prefabs/ChickPrefab", () =>
		{
			GameObject lChick = Make("Chick", At(0, 0, 0), typeof(AudioSource), typeof(ChickScript));
			ChickScript c = Get<ChickScript>(lChick);
			c.pPeck = new AnimationClip { name = "peck" }; c.pIdle = new AnimationClip { name = "idle" };
			c.pWalk = new AnimationClip { name = "walk" }; c.pFlap = new AnimationClip { name = "flaphard" };
			Child(lChick, "chick", typeof(Animation));
			return lChick;
		});
		Engine.Resource("Prefabs/FeatherPrefab", () => Make("Feather", At(0, 0, 0), typeof(featherScript)));
		Engine.Resource("Prefabs/TrashPrefab", () =>
		{
			GameObject lTrash = Make("Trash", At(0, 0, 0), typeof(MeshRenderer), typeof(TrashScript));
			Get<TrashScript>(lTrash).pMaxTime = 4;
			Get<TrashScript>(lTrash).pMeshRenderer = Get<MeshRenderer>(lTrash);
			return lTrash;
		});
		Engine.Resource("Prefabs/SnowFlakePrefab", () => Make("SnowFlake", At(0, 0, 0), typeof(MeshRenderer)));
		foreach (string lKind in new string[] { "Suit", "Hunt", "Traf", "Tourist" })
		{
			string k = lKind;
			Engine.Resource("Prefabs/Folk/" + k + "Prefab", () =>
			{
				GameObject lFolk = Make(k, At(0, 0, 0), typeof(Animation), typeof(AudioSource), typeof(CharacterController), typeof(folkScript));
				Get<folkScript>(lFolk).pHideWell = 3;
				Get<folkScript>(lFolk).pCollisionRadius = 1.5f;
				return lFolk;
			});
		}
		Engine.Resource("Prefabs/LandBitPrefab", () => Make("LandBit", At(0, 0, 0), typeof(LandScript)));
		Engine.Resource("Textures/TreatArrow", () => Tex("TreatArrow"));
	}

	// What every landscape has: the camera, the ground, the sky and the bins.
	static void Land()
	{
		Make("Main Camera", At(0, 12, -5), typeof(Camera));
		Make("Ground", At(0, 0, 0), typeof(Collider));
		Make("Sky", At(0, 0, 0), typeof(SkyScript));
		float[] lSpots = { 10, 10, -20, 5, 30, -25, -5, -35 };
		for (int i = 0; i < lSpots.Length; i += 2)
		{
			GameObject lBin = Make("Bin", At(lSpots[i], 0.5f, lSpots[i + 1]), typeof(AudioSource), typeof(BinScript));
			Get<BinScript>(lBin).pCloseEnough = 1.5f;
			Get<BinScript>(lBin).pAudio = Get<AudioSource>(lBin);
		}
	}

	static GameObject Food(Type nScript, params string[] nTypes)
	{
		GameObject lFood = Make(nScript.Name.Replace("Script", string.Empty), At(0, 0, 0), typeof(MeshFilter), typeof(MeshRenderer), nScript);
		dynamic lScript = lFood.GetComponent(nScript);
		lScript.pRustle = Load("Prefabs/RustlePrefab");
		lScript.pHideWell = 3;
		lScript.pCloseEnough = 1.5f;
		lScript.pArrowColour = new Color(1, 1, 0);
		lScript.gTypes = nTypes;
		lScript.gMeshes = Array.ConvertAll(nTypes, t => new Mesh { name = t });
		lScript.gMats = Array.ConvertAll(nTypes, t => Mat(t));
		return lFood;
	}

	static GameObject Leftover(string nName, float nTime)
	{
		GameObject lLeft = Make(nName, At(0, 0, 0), typeof(TimedDestroyScript));
		Get<TimedDestroyScript>(lLeft).pTime = nTime;
		return lLeft;
	}
}
