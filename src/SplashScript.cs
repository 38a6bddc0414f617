using UnityEngine;

/// <summary>
/// Full-screen cover drawn every GUI pass.
/// </summary>
public class SplashScript : MonoBehaviour
{
	//this script purely used for hiding loading state
	public Texture pCover;
	
	void OnGUI()
	{
		GUI.DrawTexture (new Rect (0.0f, 0.0f, Screen.width, Screen.height), pCover);
	}
}
