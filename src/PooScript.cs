/*
 * Falling droppings built from network data by NewPoo; only those whose id equals GameScript.gID
 * join the static gGoodPoos list, which TestGoodPoo searches. Each frame a poo falls until it
 * reaches its floor height, and then Die spawns a splat, destroys it and takes it off the list.
 * Reset must run first, since it creates the list and loads the prefab.
 */
using UnityEngine;
using System.Collections;

public class PooScript : MonoBehaviour
{
	public static ArrayList gGoodPoos;
	public static GameObject gPooPrefab;
	public GameObject gSplatPrefab;
	
	public Vector3 pos;
	/// <summary>
	/// Starts at -10 on y. Update subtracts one and damps by 0.99 each frame, so the first frame
	/// gives (-10-1)*0.99 = -10.89.
	/// </summary>
	private Vector3 pMom = new Vector3(0.0f, -10.0f, 0.0f);
	
	private int pID;
	private Quaternion pRot;
	private float pLow = -2000.0f;
	
	public static void Reset()
	{
		gGoodPoos = new ArrayList();
		gPooPrefab = Resources.Load("Prefabs/pooPrefab") as GameObject;
	}
	
	public static PooScript NewPoo(Hashtable nData)
	{
		int vID = (int)nData["id"];
		Vector3 vLocn = MUSScript.StringToVector3(""+nData["px"], ""+nData["py"], ""+nData["pz"]);
		Vector3 vRots = MUSScript.StringToVector3(""+nData["rx"], ""+nData["ry"], ""+nData["rz"]);
		float vLow = MUSScript.StringToFloat(""+nData["low"]);
		
		GameObject vP = Instantiate(gPooPrefab, vLocn, Quaternion.Euler(vRots)) as GameObject;
		PooScript vScript = vP.GetComponent("PooScript") as PooScript;
		
		vScript.HeaveHo(vID, vLow);
		
		return vScript;
	}
	
	public static bool TestGoodPoo(Vector3 nWhere, float nDist)
	{
		if(gGoodPoos != null)
		{
			for(int i=0; i<gGoodPoos.Count; i++)
			{
				PooScript vP = (PooScript)gGoodPoos[i];
				if((nWhere - vP.pos).magnitude < nDist)
				{
					// Die removes this entry from gGoodPoos, and the return right after stops the
					// loop from running over the shortened list.
					vP.Die();
					return true;
				}
			}
		}
		return false;
	}
	
	public void HeaveHo(int nID, float nLow)
	{
		pID = nID;
		pLow = nLow;
		pRot = transform.rotation;
		pos = transform.position;
		
		if(GameScript.gID == pID)
		{
			gGoodPoos.Add(this);
		}
	}
	
	void Update()
	{
		float vDT = Time.deltaTime;
		
		pos = GameScript.RepeatPos(pos);
		if(pos.y > pLow)
		{
			transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
			pMom.y--;
			pMom.y *= 0.99f;
			pos = pos + pMom * vDT;
			transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		}
		else
		{
			Die();
		}

		transform.position = pos;
	}

	public void Die()
	{
		// Snaps to the floor and nudges z by 0.1, then places the splat at the restored spawn
		// rotation.
		pos.y = pLow;
		pos.z+= 0.1f;
		transform.rotation = pRot;
		transform.position = pos;
		
		Instantiate(gSplatPrefab, transform.position, transform.rotation);
		
		Destroy(this.gameObject);
		HidePoo();
	}
	
	private void HidePoo()
	{
		int vI = gGoodPoos.IndexOf(this);
		if(vI != -1)
		{
			gGoodPoos.RemoveAt(vI);
		}
	}
}
