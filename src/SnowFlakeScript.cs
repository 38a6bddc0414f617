/*
 * Scatters pHowMany billboard flakes around the object and keeps them within pMaxDist of
 * goodyScript.gThis, drifting down and sideways and fading with distance. SetUp builds the
 * parallel flake, renderer and spin arrays that Update indexes together.
 */
using UnityEngine;

public class SnowFlakeScript : MonoBehaviour
{
	public float pMaxDist;
	public int pSpin;
	public GameObject pPrefab;
	public int pHowMany;
	
	private int pTimer;
	private Vector3 pMom;
	
	private GameObject[] pFlakes;
	private MeshRenderer[] pRenderers;
	
	private float[] pRots;
	
	void Start()
	{
		SetUp();
	}
    
	void SetUp()
	{	
		pRenderers = new MeshRenderer[pHowMany];
		pFlakes = new GameObject[pHowMany];
		pRots = new float[pHowMany];

		for(int i=0; i<pHowMany; i++)
		{
			Vector3 vlocn = new Vector3(Random.Range(-pMaxDist, pMaxDist), Random.Range(-pMaxDist, pMaxDist), Random.Range(-pMaxDist, pMaxDist));
			GameObject vFlake = (GameObject)Instantiate(pPrefab, vlocn, Quaternion.identity);
			vFlake.transform.position = vlocn;
			vFlake.transform.localScale = new Vector3(50.0f, 50.0f, 50.0f);
			vFlake.transform.parent = transform;
			
			// Without spin every start angle stays 0.
			if(pSpin>0)
			{
				pRots[i] = Random.Range(0.0f, 360.0f);
			}
			
			pFlakes[i] = vFlake;
			pRenderers[i] = (MeshRenderer)vFlake.GetComponent("MeshRenderer");
		}
	}

    void Update()
    {	
		float vFrame = Time.deltaTime;
		if(goodyScript.gCam != null)
		{
			for(int i=0; i<pFlakes.Length; i++)
			{
				GameObject vFlake = pFlakes[i];
				MeshRenderer vMR = pRenderers[i];
				pRots[i]+= vFrame*pSpin;
				
				Vector3 vLocn = vFlake.transform.position;
				Vector3 vDir = goodyScript.gThis.transform.position - vLocn;
				// A flake that strays past pMaxDist is moved to a random point exactly pMaxDist
				// from gThis.
				if(vDir.magnitude > pMaxDist)
				{
					Vector3 vOffset = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f));
					vOffset.Normalize();
					vOffset*= pMaxDist;
					vLocn = goodyScript.gThis.transform.position + vOffset;
				}
				// Alpha is half the closeness ratio: at half of pMaxDist it is 0.25, and right at
				// gThis it is 0.5. vDir is measured before any move, so a moved flake is fully
				// clear for that frame.
				float vStr = (1-vDir.magnitude/pMaxDist)/2.0f;
				if(vStr < 0.0f)
				{
					vStr = 0.0f;
				}
				
				// Drift in world units per second.
				vLocn+= vFrame * new Vector3(0.4f, -3.0f, 0.4f);	
				
				vFlake.transform.rotation = goodyScript.gCam.transform.rotation;
				vFlake.transform.Rotate(90.0f, 180.0f, 0.0f);
				vFlake.transform.Rotate(0.0f, pRots[i], 0.0f);
				vFlake.transform.position = vLocn;

				Color vC = vMR.material.GetColor("_Color");
				Color vNewC = new Color(vC.r, vC.g, vC.b, vStr);
				vMR.material.SetColor("_Color", vNewC);				
			}
		}
    }
}
