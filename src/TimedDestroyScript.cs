/*
 * Destroys its object once pTime, counted down each frame, reaches zero.
 */
using UnityEngine;

public class TimedDestroyScript : MonoBehaviour
{
	public float pTime;

    void Update()
    {
		pTime-= Time.deltaTime;
		if(pTime <= 0.0f)
		{
			Destroy(this.gameObject);
		}
	}   
}
