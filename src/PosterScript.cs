/*
 * Copies the rotation of goodyScript.gCam each frame, then adds a fixed 90/180 degree turn.
 */
using UnityEngine;

public class PosterScript : MonoBehaviour
{
	private GameObject pCam;
	
	void Update()
	{	
		if(goodyScript.gCam != null)
		{
			transform.rotation = goodyScript.gCam.transform.rotation;
			transform.Rotate(90.0f, 180.0f, 0.0f);
		}
	}

}
