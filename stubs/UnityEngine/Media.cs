// Stand-in for the Unity engine (UnityEngine): flat-ground physics, and plain holders for meshes,
// materials, textures, animations, sounds, the camera and web requests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public float distance;
	}

	public class Collider : Component { }

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	// Flat ground at height 0, in a scene that has an object named "Ground" with a collider.
	public static class Physics
	{
		internal static Collider Ground()
		{
			GameObject lGround = Engine.Objects.FirstOrDefault(o => o.name == "Ground" && o.active && o.GetComponent<Collider>() != null);
			return lGround == null ? null : lGround.GetComponent<Collider>();
		}

		public static bool Raycast(Vector3 nFrom, Vector3 nDir, out RaycastHit nHit) { return Raycast(nFrom, nDir, out nHit, Mathf.Infinity, -1); }
		public static bool Raycast(Vector3 nFrom, Vector3 nDir, out RaycastHit nHit, float nDist) { return Raycast(nFrom, nDir, out nHit, nDist, -1); }
		public static bool Raycast(Vector3 nFrom, Vector3 nDir, out RaycastHit nHit, float nDist, int nMask)
		{
			nHit = new RaycastHit();
			Collider lGround = Ground();
			Vector3 lDir = nDir.normalized;
			// Only the ground plane is ever hit, and only bit 0 of the mask is tested, whereas
			// Unity tests every collider in the scene against the mask's layers.
			if (lGround == null || (nMask & 1) == 0 || lDir.y >= 0 || nFrom.y < 0) return false;
			float lAlong = nFrom.y / -lDir.y;
			if (lAlong > nDist) return false;
			nHit.point = nFrom + lDir * lAlong;
			nHit.point.y = 0;
			nHit.normal = new Vector3(0, 1, 0);
			nHit.collider = lGround;
			nHit.distance = lAlong;
			return true;
		}
	}

	// Keeps its object's feet on the ground.
	public class CharacterController : Collider
	{
		public float height = 2;
		public CollisionFlags collisionFlags;

		public CollisionFlags Move(Vector3 nMotion)
		{
			Vector3 lPos = transform.position + nMotion;
			collisionFlags = CollisionFlags.None;
			if (Physics.Ground() != null && lPos.y < height / 2)
			{
				lPos.y = height / 2;
				collisionFlags = CollisionFlags.Below;
			}
			transform.position = lPos;
			return collisionFlags;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv;
		public Color[] colors;
		public Vector4[] tangents;
		/// <summary>
		/// Both are empty in this stub; Unity rebuilds normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true, receiveShadows, castShadows;
		public Material[] materials = { new Material() };
		/// <summary>
		/// Returns the array's own material, whereas Unity hands back a per-renderer copy on first
		/// access.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		Dictionary<string, Color> pColours = new Dictionary<string, Color>();
		public Material() { pColours["_Color"] = Color.white; }
		public Material(Material nFrom) { name = nFrom.name; pColours = new Dictionary<string, Color>(nFrom.pColours); }
		public bool HasProperty(string nName) { return pColours.ContainsKey(nName); }
		public Color GetColor(string nName) { return pColours[nName]; }
		public void SetColor(string nName, Color nColour) { pColours[nName] = nColour; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pPixels;
		public Texture2D(int nWidth, int nHeight) { width = nWidth; height = nHeight; pPixels = new Color[nWidth * nHeight]; }
		/// <summary>
		/// Coordinates are always clamped here, whereas Unity repeats or clamps by the texture's
		/// wrap mode.
		/// </summary>
		public Color GetPixel(int nX, int nY) { return pPixels[Math.Clamp(nY, 0, height - 1) * width + Math.Clamp(nX, 0, width - 1)]; }
		public void SetPixel(int nX, int nY, Color nColour) { pPixels[nY * width + nX] = nColour; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public float speed = 1, normalizedTime;
	}

	// A clip's normalized time runs on while it is cross-faded to, frame after frame.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> pStates = new Dictionary<string, AnimationState>();
		public string playing;
		public AnimationState this[string nName]
		{
			get { if (!pStates.ContainsKey(nName)) pStates[nName] = new AnimationState(); return pStates[nName]; }
		}
		public void CrossFade(string nName)
		{
			if (playing == nName) this[nName].normalizedTime += Time.deltaTime * this[nName].speed;
			playing = nName;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public int plays;
		/// <summary>
		/// Only counts calls; Unity plays the clip.
		/// </summary>
		public void Play() { plays++; }
	}

	public class Camera : Behaviour
	{
		// A plain perspective projection with a 60 degree vertical field of view.
		public Vector3 WorldToScreenPoint(Vector3 nPos)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (nPos - transform.position);
			float f = Screen.height / 2f / (float)Math.Tan(30 * Mathf.Deg2Rad);
			// A point behind the camera gives (-1, -1, depth) here, whereas Unity still projects
			// it.
			if (d.z <= 0) return new Vector3(-1, -1, d.z);
			return new Vector3(Screen.width / 2f + d.x * f / d.z, Screen.height / 2f + d.y * f / d.z, d.z);
		}
	}

	public class WWWForm
	{
		public Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string nName, string nValue) { fields[nName] = nValue; }
		public void AddField(string nName, int nValue) { fields[nName] = nValue.ToString(); }
	}

	// Hands each request to the web-site stand-in (stubs/WebSite); no network.
	public class WWW : IDisposable
	{
		public string text;
		public bool isDone;
		public WWW(string nUrl) : this(nUrl, null) { }
		public WWW(string nUrl, WWWForm nForm)
		{
			// The answer is ready as soon as the object is made, whereas Unity downloads
			// asynchronously.
			text = WebSite.Answer(nUrl, nForm == null ? new Dictionary<string, string>() : nForm.fields);
			isDone = true;
		}
		public void Dispose() { }
		public static string EscapeURL(string nText) { return Uri.EscapeDataString(nText); }
	}
}
