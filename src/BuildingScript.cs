/*
 * Keeps a static building's position wrapped by GameScript.RepeatPos, writing the transform only
 * when the wrapped value changes.
 */
using UnityEngine;

public class BuildingScript : MonoBehaviour
{
	private Vector3 pPos;
	private Vector3 pOldPos;

	private void Start()
	{
		pPos = transform.position;
	}

	private void LateUpdate() 
	{
		pPos = GameScript.RepeatPos(pPos);
		if(pOldPos != pPos)
		{
			pOldPos = pPos;
			transform.position = pPos;
		}
	}
}
