/*
 * Gives each tree a slight random tint and shows its mesh only while goodyScript.gPos is within 70
 * units.
 */
using UnityEngine;

public class TreeScript : MonoBehaviour
{
	public bool pReplace;
	
	private MeshRenderer pMeshRenderer;
    
    private Vector3 pPos;
    private bool pActive;

    void Start()
    {
    	// pActive starts true to match an enabled renderer, so Update writes the renderer only
    	// when the state changes.
    	pActive = true;
    	ShiftTone(0);
    	ShiftTone(1);
    	pMeshRenderer = (MeshRenderer)GetComponent("MeshRenderer");
    }

    void Update()
    {
        if(goodyScript.gThis != null)
        {
        	bool vActive = false;
        	if((goodyScript.gPos - transform.position).magnitude < 70.0f)
        	{
        		vActive = true;
        	}
        	
        	if(pActive != vActive)
        	{
				pMeshRenderer.enabled = vActive;
        		pActive = vActive;
        	}
        }
    }
    
    void ShiftTone(int vMatID)
    {
	    if(renderer.materials[vMatID].HasProperty("_Color"))
	    {
	    	float vVar = 0.1f;
		    Color vLeafTone = renderer.materials[vMatID].GetColor("_Color");
		    // One shift applied to all three channels lightens or darkens the color by up to 0.1
		    // while keeping the channels' differences.
		    float vCh = Random.Range(-vVar, vVar);
		    vLeafTone.r += vCh;
		    vLeafTone.g += vCh;
		    vLeafTone.b += vCh;
		    renderer.materials[vMatID].SetColor("_Color", vLeafTone);	    
	    }
    }
	
	void OnDrawGizmosSelected()
	{
		if(pReplace)
		{
			pReplace = false;
		}
	}
}
