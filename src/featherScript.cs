/*
 * A feather that drifts, sinks slowly and wobbles, and destroys itself as its wobble strength
 * decays.
 */
using UnityEngine;

public class featherScript : MonoBehaviour
{
	private Vector3 pMom;
	private float pStartTorque;
	private float pSineWaver;
	private Vector3 pFlow = new Vector3(0.0f, -1.0f, 0.0f);
	
	void Start()
	{
		pStartTorque = 9.0f;
		pMom = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-10, 10));
		// A zero vector is possible, so the normalize is guarded.
		if(pMom.magnitude > 0)
		{
			pMom.Normalize();
		}
		pSineWaver = Random.Range(0, 360);
	}

    void Update()
    {	
		float vDT = Time.deltaTime;
		pSineWaver+= vDT * 5f;
		// Decays by (1-dt) per frame, roughly e^-t, so from 9 it drops below 1 after about 2.2
		// seconds.
		pStartTorque*= (1f-vDT);
		pMom+= (pFlow - pMom)*(vDT/4.0f);

		float vWave = Mathf.Sin(pSineWaver) * pStartTorque;

		transform.Rotate(new Vector3(0, vWave/5.0f, 5), Space.World);
		transform.position+= pMom * vDT;
		
		if(pStartTorque < 1.0f)
		{
			Die();
		}
	}
	
	private void Die()
	{
		Destroy(this.gameObject);
	}
}
