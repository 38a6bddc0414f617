/*
 * Holds an inspector flag and two private fields; every callback is empty.
 */
using UnityEngine;

public class PrefabReplacer : MonoBehaviour
{
	public bool pReplace;
    
    private Vector3 pPos;
    private bool pActive;

    void Start()
    {
    }

    void Update()
    {
    }
	
	void OnDrawGizmosSelected()
	{
	}

}
