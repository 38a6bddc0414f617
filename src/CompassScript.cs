/*
 * Draws an on-screen arrow near the top-left corner that points from the bird toward this object,
 * relative to the camera's yaw.
 */
using UnityEngine;

public class CompassScript : MonoBehaviour 
{
	public Color pArrowColour;
	protected bool pArrowOn = true;

	void Start()
	{
		useGUILayout = false;
	}
	
	void OnGUI()
	{
		if(pArrowOn && goodyScript.gCam != null)
		{
			Vector3 dir3 = transform.position - goodyScript.gPos;
			
			float fad = 1.0f - dir3.magnitude / GameScript.gMaxDist;
			
			Vector2 cen = new Vector2(Screen.width * 0.1f, Screen.height*0.1f);
			
			float dist = cen.y * 0.8f;
			
			float ang = Mathf.Atan2(dir3.x, dir3.z) * Mathf.Rad2Deg;
			
			ang -= goodyScript.gCamRot.y;


			
			GUIUtility.RotateAroundPivot(ang, cen);
			
			// Alpha falls from 0.7 at the bird to 0.1 at gMaxDist, and reaches zero at 7/6 of
			// gMaxDist.
			pArrowColour.a = fad * 0.6f + 0.1f;
			GUI.color = pArrowColour;
			
			GUI.DrawTexture(new Rect(cen.x - 4, cen.y - dist, 8, 8), GameScript.gCompassTex, ScaleMode.ScaleToFit, true);
		}
	}
}
