/*
 * Flings a randomly sized, spinning piece upward, lets it sink and fades it out over pMaxTime
 * seconds before destroying it.
 */
using UnityEngine;

public class TrashScript : MonoBehaviour
{
	public float pMaxTime;
	public MeshRenderer pMeshRenderer;
	
	private Vector3 pMom;
	private Vector3 pTorq;
	private float pTimer;
	private Vector3 pFlow = new Vector3(0.0f, -5.0f, 0.0f);
	
	void Start()
	{
		pTimer = pMaxTime;
		// Integer ranges exclude the top, so y is 10 to 29 and never zero. Normalizing and then
		// doubling gives a speed of 2.
		pMom = new Vector3(Random.Range(-10, 10), Random.Range(10, 30), Random.Range(-10, 10));
		if(pMom.magnitude > 0)
		{
			pMom.Normalize();
		}
		pMom*= 2.0f;
		pTorq = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
		transform.rotation = Quaternion.Euler(pTorq);
		transform.localScale = new Vector3(Random.Range(1, 6), Random.Range(1, 6), Random.Range(1, 6));
	}

    void Update()
    {	
		float vDT = Time.deltaTime;
		pTimer-= vDT;

		// Momentum eases toward the downward flow by the frame time's share each frame.
		pMom+= (pFlow - pMom)*vDT;
		transform.Rotate(pTorq*vDT*0.2f, Space.World);
		transform.position+= pMom * vDT;
		
		if(pTimer <= 0.0f)
		{
			Die();
		}
		else
		{
			Color vC = pMeshRenderer.material.GetColor("_Color");
			Color vNewC = new Color(vC.r, vC.g, vC.b, pTimer/pMaxTime);
			pMeshRenderer.material.SetColor("_Color", vNewC);	
		}
	}
	
	private void Die()
	{
		Destroy(this.gameObject);
	}
}
