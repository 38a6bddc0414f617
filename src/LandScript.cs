/*
 * Turns a rectangle of a heightmap texture into a terrain mesh with a matching collider, working
 * in the editor. Ticking DoTheLot, ScanPicture or BuildTheModel in the inspector triggers the work
 * the next time gizmos are drawn for the selected object. The flags are then cleared. DataFromPic
 * samples pixels into pLocs and pColours. BuildModel turns those into vertices, UVs, colours and
 * triangles, after which the component removes itself.
 */
using UnityEngine;


[ExecuteInEditMode]   //  make it so edit time scripts run also.

/*
    This script should convert from an texture and build
*/

public class LandScript : MonoBehaviour
{
    /// <summary>
    /// Each side must be at least one pixel, because the vertex spacing divides by the side length.
    /// </summary>
    public Rect pPixRect;
    public Texture2D pLandTexture;
    
    public bool ScanPicture;
    public bool BuildTheModel;
    public bool DoTheLot; // Does All Scan and build!
    
    public float pHeight = 100f;
    public float pLength = 100f;
    public float pWidth = 100f;

    public Material pGroundMaterial;
    public Material pAndroidMaterial;
    
    public MeshFilter pMeshFilter;
    public MeshRenderer pMeshRenderer;
    public MeshCollider pMeshCollider;
    public Mesh pMesh;
    
    public int pHeightSegs;
    public int pWidthSegs;
    
    public Vector3[,] pLocs;
    
    /// <summary>
    /// BuildModel scales this by BuildLandScript.gUVRatio and adds it to every UV of this piece.
    /// </summary>
    public Vector2 pSegRef; // used for getting uv mapping right;
    public Vector2 pUVOff; // used for getting uv mapping right;

    public Color[,] pColours;  

    // Use this for initialization
    void Start()
    {
        // When FrontMenuScript.gAndroid is set, pAndroidMaterial replaces the material assigned
        // during the build.
        if(FrontMenuScript.gAndroid)
        {
		    pMeshRenderer.material = pAndroidMaterial;

        }
    }

    void Update()
    {
    }


    /// <summary>
    /// At most one action runs per call, with DoTheLot first. All flags are reset so the action
    /// does not repeat on the next redraw.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (DoTheLot)
        {
            CalculateAndBuild();
        }
        else if(ScanPicture)
        {
            DataFromPic();
        }
        else if (BuildTheModel)
        {
            BuildModel();
        }
        ScanPicture = false;
        
        DoTheLot = false;
        BuildTheModel = false;
    }
    
    public void CalculateAndBuild()
    {
		// Removes the components and mesh of an earlier build before adding fresh ones, so
		// repeated builds do not stack components.
		if(pMeshFilter != null)
		{
        	DestroyImmediate(pMeshFilter);
        	DestroyImmediate(pMeshRenderer);
        	DestroyImmediate(pMeshCollider);
        	DestroyImmediate(pMesh);
		}
        pMeshFilter = (MeshFilter)gameObject.AddComponent("MeshFilter");
        pMeshRenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
        pMeshCollider = (MeshCollider)gameObject.AddComponent("MeshCollider");
        pMesh = new Mesh();
        DataFromPic();
        BuildModel();
    }
    
    private void RenderMesh()
    {
        pMeshFilter.mesh = pMesh;
        pMeshRenderer.material = pGroundMaterial;
    }
    
    private void DataFromPic()
    {
        if(pLandTexture != null)
        {
            
            // height and with refeeres to the texture and needs offseting.
            pHeightSegs = (int)(pPixRect.width + 1);
            pWidthSegs = (int)(pPixRect.height + 1);

            int lXOff = (int)(pPixRect.x);
            int lZOff = (int)(pPixRect.y);
            
            float lXDist = pLength /(pHeightSegs-1);
            float lZDist = pWidth /(pWidthSegs-1);


            pLocs = new Vector3[pWidthSegs, pHeightSegs];
            pColours = new Color[pWidthSegs, pHeightSegs];
                        
            // I want the center to be 0,0,0
            float lUseOffX = - ((lXDist * (pWidthSegs - 1)) / 2);
            float lUseOffZ = - ((lZDist * (pHeightSegs - 1)) / 2);
            for (int lSegZ = 0; lSegZ < pHeightSegs; lSegZ++)
            {
                for (int lSegX = 0; lSegX < pWidthSegs; lSegX++)
                {   
                    // Height comes from the red channel alone, times pHeight. The full colour is
                    // kept for the vertex colours.
                    Color lCol = pLandTexture.GetPixel(lSegX + lXOff, lSegZ + lZOff);
                    pLocs[lSegX, lSegZ] = new Vector3(lUseOffX + (lSegX * lXDist), lCol.r * pHeight, lUseOffZ + lSegZ * lZDist);
                    pColours[lSegX, lSegZ] = lCol;
                }
            }
        }
    }
    
    private void BuildModel()
    {
        // Vertices are stored row by row, so grid point (lW, lH) has index lH * pWidthSegs + lW,
        // and the triangle loop depends on this.
        int lTotalSegs = pHeightSegs * pWidthSegs;
		
        Vector3[] lVertLocs = new Vector3[lTotalSegs];
        Vector2[] lVertUVs = new Vector2[lTotalSegs];
        Vector3 lUVRatio = BuildLandScript.gUVRatio;
        // Each UV is the vertex's 0-to-1 grid position times gUVRatio, plus this offset. A piece
        // at pSegRef (1, 0) therefore starts its x range where the piece at (0, 0) ends.
        Vector2 lFullOff = new Vector2( lUVRatio.x *  pSegRef.x, lUVRatio.y * pSegRef.y);
        Color[] lCols = new Color[lTotalSegs];
        int lId = 0;
        for (int lH = 0; lH < pHeightSegs; lH++)
        {
            for (int lW = 0; lW < pWidthSegs; lW++)
            {
                lVertLocs[lId] = pLocs[lW, lH];
                lCols[lId] = pColours[lW, lH];
                
                
                Vector2 lBase = new Vector2(((float)lW) / (pWidthSegs -1f), ((float)lH) / (pHeightSegs -1f));
                Vector2 lBase2 = new Vector2(lBase.x * lUVRatio.x , lBase.y * lUVRatio.y);
                  
                lVertUVs[lId] = new Vector2(lBase2.x + lFullOff.x, lBase2.y + lFullOff.y);
                lId++;
            }
        }
        int[] lTriIds = new int[(pHeightSegs-1) * ( pWidthSegs-1) * 6];
        
        int lTriId = 0;
        bool lEven = false;
        for (int lH = 0; lH < pHeightSegs-1; lH++)
        {
            for (int lW = 0; lW < pWidthSegs-1; lW++)
            {
                int lWS = lH * pWidthSegs;
                // Each cell is cut along the diagonal whose ends differ least in height. lDist1
                // compares (lW+1, lH) with (lW, lH+1), and lDist2 compares (lW, lH) with (lW+1,
                // lH+1). With corner heights 0, 0, 0 and 5 on the last corner, lDist1 is 0, so the
                // cut follows the flat diagonal and only one triangle tilts.
                float lDist1 = Mathf.Abs( lVertLocs[lW + lWS+1].y - lVertLocs[lTriIds[lTriId] = (lW + lWS+pWidthSegs)].y);
                float lDist2 = Mathf.Abs( lVertLocs[lW + lWS].y - lVertLocs[lTriIds[lTriId] = (lW + lWS+pWidthSegs+1)].y);
                if(lDist1 < lDist2)
                {
                  lTriIds[lTriId] = (lW + lWS+1);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs);
                  lTriId += 1;
                  
                  lTriIds[lTriId] = (lW + lWS+1);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs+1);
                  lTriId += 1;
                }
                else 
                {
                  lTriIds[lTriId] = (lW + lWS+1);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs+1);
                  lTriId += 1;
                  
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS+pWidthSegs+1);
                  lTriId += 1;
                  lTriIds[lTriId] = (lW + lWS);
                  lTriId += 1;
                }
                lEven = !lEven;
            }
        }
        
        // Vertices are set before triangles so every triangle index is in range of the new vertex
        // array.
        pMesh.vertices = lVertLocs;
        pMesh.triangles = lTriIds;
        pMesh.uv = lVertUVs;
        pMesh.colors = lCols;
        
        pMesh.tangents = CalculateTangents(lVertLocs);
        pMesh.RecalculateNormals();
        pMesh.Optimize();
        
        pMeshFilter.mesh = pMesh;
        
        // The collider shares the drawn mesh, so collisions follow the visible surface.
        pMeshCollider.sharedMesh = pMesh;
        
        pMeshRenderer.material = pGroundMaterial;
        pMeshRenderer.receiveShadows = true;
        pMeshRenderer.castShadows = false;
        
        // Clean up One Used ONLY Script
        DestroyImmediate(this);
    }
    
	  /// <summary>
	  /// Estimates each tangent as the previous vertex minus the next, normalised, with w = 1. The
	  /// end vertices use themselves on one side, and at row ends the neighbours come from the
	  /// adjacent rows.
	  /// </summary>
	  private Vector4[] CalculateTangents(Vector3[] verts)
	  {
	    Vector4[] tangents = new Vector4[verts.Length];	
	
	    for (int n=0; n<tangents.Length; n++)
	    {
	      Vector3 v1 = (n > 0)? verts[n-1] : verts[n];
	      Vector3 v2 = (n < tangents.Length-1)? verts[n+1] : verts[n];
	      Vector3 tangent = (v1-v2).normalized;
	      tangents[n] = new Vector4(tangent.x, tangent.y, tangent.z, 1f);
	    }	
	    return tangents;
	  }
}
