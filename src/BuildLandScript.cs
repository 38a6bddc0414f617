/*
 * Editor tool that cuts a land texture into a pSegs grid of tiles. Ticking Build in the inspector
 * makes the next selected-gizmo pass destroy the old tiles, spawn one pBitPrefab per cell under
 * this object, and give each tile its LandScript settings and pixel rectangle before building it.
 */
using UnityEngine;

public class BuildLandScript : MonoBehaviour {

	public bool Build;
	public GameObject	pBitPrefab;
	public Texture2D	pLandTexture;
	public Material		pGroundMaterial;
	public Material		pAndroidMaterial;
	public Vector2 		pSegs;
	public static Vector2 gSegs;
	public int			pUnit;
	public int			pHeight;
	public GameObject[] pLandBits;
	public bool pSpreadUvs = true;
	public static Vector2 gUVRatio = new Vector2(1.0f, 1.0f);


	void Start () {}

	private void BuildIt()
	{
		RemoveOld();

		gSegs = pSegs;
		// Each tile covers 1/pSegs of the texture in UV space, so pSegs (4,2) gives (0.25, 0.5).
		gUVRatio = new Vector2( 1.0f / pSegs.x, 1.0f / pSegs.y );

		// Integer division: a 500-pixel-wide texture over 4 segments gives 125-pixel tiles, and
		// any leftover pixels are not used.
		int w = pLandTexture.width / (int)pSegs.x;
		int h = pLandTexture.height / (int)pSegs.y;

		pLandBits = new GameObject[(int)(pSegs.x * pSegs.y)];
		int num = 0;

		for(int y = 0; y < pSegs.y; y ++)
		{
			for(int x = 0; x < pSegs.x; x ++)
			{

				// Shifts by half the grid so it is centred on this object's origin. With pUnit 10
				// and pSegs (4,2), cell (0,0) sits at (-20,0,-10).
				Vector3 at = new Vector3(x * pUnit, 0, y * pUnit) - new Vector3(pUnit * pSegs.x / 2, 0, pUnit * pSegs.y / 2);

				GameObject clone = Instantiate(pBitPrefab, at, Quaternion.identity) as GameObject;
				clone.transform.parent = transform;
				pLandBits[num] = clone;
				LandScript ls = clone.GetComponent("LandScript") as LandScript;
		
				ls.pHeight = pHeight;
				ls.pWidth = pUnit;
				ls.pLength = pUnit;
				ls.pLandTexture = pLandTexture;
				ls.pGroundMaterial = pGroundMaterial;
				ls.pAndroidMaterial = pAndroidMaterial;

				ls.pSegRef = new Vector2(x, y);

				int rx = x * w;
				int ry = y * h;

				ls.pPixRect = new Rect(rx, ry, w, h);
				ls.CalculateAndBuild();

				num ++;

			}

		}


	}

	private void RemoveOld()
	{
		if(pLandBits != null)
		{
			for(int n = 0; n < pLandBits.Length; n ++)
			{
				if(pLandBits[n] != null)
				{
					DestroyImmediate(pLandBits[n]);
				}
			}
		}
	}


	void OnDrawGizmosSelected()
	{
		if(Build)
		{
			BuildIt();
		}
		Build = false;
	}

}
