/*
 * Builds a double-sided panel in the editor between this object and pNextRung, pHeight tall.
 * Ticking pDoIt on the selected object runs BuildModel once, because the flag is cleared before
 * building. Ticking pFinished removes only this component, so the generated mesh and its filter,
 * renderer and collider stay on the object.
 */
using UnityEngine;

public class FenceScript : MonoBehaviour
{
	public bool pDoIt;
	public bool pFinished;
	public float pHeight;
	public FenceScript pNextRung;
	public Material pMaterial;
   private Mesh pMesh;

	void OnDrawGizmosSelected()
	{
		if(pDoIt)
		{
			pDoIt = false;
			BuildModel();
		}
		if(pFinished)
		{
			DestroyImmediate(this);
		}
	}

	void BuildModel()
	{
		MeshFilter vMF = gameObject.GetComponent("MeshFilter") as MeshFilter;

      if(vMF == null)
      {
         vMF = gameObject.AddComponent("MeshFilter") as MeshFilter;
      }

      MeshRenderer vMR = gameObject.GetComponent("MeshRenderer") as MeshRenderer;

      if(vMR == null)
      {
         vMR = gameObject.AddComponent("MeshRenderer") as MeshRenderer;
      }

      MeshCollider vMC = gameObject.GetComponent("MeshCollider") as MeshCollider;

      if(vMC == null)
      {
         vMC = gameObject.AddComponent("MeshCollider") as MeshCollider;
      }

      if(pMesh != null)
      {
         DestroyImmediate(pMesh);
      }

      // vDif is a world offset used as local vertex data, so the panel lines up only if this
      // object is unrotated and unscaled.
      Vector3 vDif = pNextRung.transform.position - transform.position;

      Vector3[] vVerts = new Vector3[] {new Vector3(0,0,0), vDif,
      new Vector3(0,pHeight,0), vDif+(pNextRung.transform.up*pHeight),
      new Vector3(0,pHeight,0), vDif+(pNextRung.transform.up*pHeight), new Vector3(0,0,0), vDif};

      Vector2[] vUVs = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0),
      new Vector2(0, 1), new Vector2(1, 1),
      new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0)};

      // The indices on vertices 4-7 repeat the quad with reversed winding, so the panel shows from
      // both sides.
      int[] vIndices = new int[] { 1, 0, 2, 1, 2, 3, 5, 4, 6, 5, 6, 7};

      pMesh = new Mesh();
      pMesh.vertices = vVerts;
      pMesh.triangles = vIndices;
      pMesh.uv = vUVs;
      pMesh.tangents = CalculateTangents(vVerts);
      pMesh.RecalculateNormals();
      pMesh.Optimize();

      vMF.mesh = pMesh;
      vMC.sharedMesh = pMesh;
      vMR.material = pMaterial;
      vMR.receiveShadows = true;
      vMR.castShadows = true;
	}

   Vector4[] CalculateTangents(Vector3[] verts)
   {
      Vector4[] newTangents = new Vector4[verts.Length];
      
      for(int i = 0; i < newTangents.Length; i++)
      {
         // Each tangent runs from the next vertex to the previous one, and an end vertex stands in
         // for its missing neighbour; vertex 1 gets verts[0] - verts[2] = (0, -pHeight, 0), which
         // normalizes to straight down.
         Vector3 vertBefore = (i > 0) ? verts[i - 1]: verts[i];
         Vector3 vertAfter = (i < newTangents.Length-1) ? verts[i + 1] : verts[i];
         Vector3 tanDir = (vertBefore - vertAfter).normalized;
         newTangents[i] = new Vector4(tanDir.x, tanDir.y, tanDir.z, 1.0f);
      }

      return newTangents;
   }
}
