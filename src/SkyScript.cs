/*
 * After other updates, keeps the object unrotated and placed at goodyScript.gThis whenever that
 * exists.
 */
using UnityEngine;

public class SkyScript : MonoBehaviour
{
	private MeshRenderer[] pMeshrenderers;
	
	void Start()
	{
	}

    void LateUpdate()
    {
		transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		
		if(goodyScript.gThis != null)
		{
			transform.position = goodyScript.gThis.transform.position;
		}
    }
}
