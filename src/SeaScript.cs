/*
 * Bobs the water on a sine wave while drifting it along z, and tests goodyScript.gPos against its
 * surface each frame. Only species listed in Start can swim; any other is hurt when it first goes
 * under.
 */
using UnityEngine;
using System.Collections;


public class SeaScript : MonoBehaviour
{
	public float pWaveMagnitude;
	public float pWaveSpeed;
	public static bool gCanSwim;
	
	private float pTimer;
	private float pStartY;
	private Vector3 pPos;

	void Start()
	{
		pPos = transform.position;
		pStartY = pPos.y;
		gCanSwim = false;
		
		string[] vBoatBirds = { "Seagull" };
		for(int i=0; i<vBoatBirds.Length; i++)
		{
			if(GameScript.gMySpecies == vBoatBirds[i])
			{
				gCanSwim = true;
			}
		}
	}
	
    void Update()
    {
		float vDT = Time.deltaTime;
		pTimer+= (vDT * pWaveSpeed);
		float vWave = Mathf.Sin(pTimer) * pWaveMagnitude;
		
		pPos.z+= vDT;
		pPos = GameScript.RepeatPos(pPos);
		pPos.y = pStartY + vWave;
		
		if(goodyScript.gThis != null)
		{
			float vY = pPos.y + 0.1f;
			// Wet means below the surface plus 0.1. The position is then pulled up by half the gap
			// per second.
			bool vWet = goodyScript.gPos.y < vY;
			if(vWet)
			{
				Vector3 vTempPos = goodyScript.gPos;
				vTempPos.y+= (vY - vTempPos.y)*vDT/2.0f;
				goodyScript.gPos = vTempPos;
				
				// gWet still holds last frame's value here, so a non-swimmer is hurt only on the
				// frame it enters.
				if(!goodyScript.gWet && !gCanSwim)
				{
					goodyScript.Hurt("(a " + GameScript.gMySpecies + ") can't swim");
					if(GameScript.gMultiPlayer)
					{
						Hashtable vData = new Hashtable();
						vData.Add("accident", "cantswim");
						MUSScript.SubmitOuch(vData);
					}
				}
			}
			goodyScript.gWet = vWet;
		}
		transform.position = pPos;
    }

}
