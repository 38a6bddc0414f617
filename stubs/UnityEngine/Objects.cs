// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool lANull = (object)a == null || a.destroyed, lBNull = (object)b == null || b.destroyed;
			if (lANull || lBNull) return lANull && lBNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object nOriginal, Vector3 nPos, Quaternion nRot)
		{
			GameObject lSource = nOriginal as GameObject ?? ((Component)nOriginal).gameObject;
			Dictionary<object, object> lMap = new Dictionary<object, object>();
			GameObject lCopy = Clone(lSource, null, lMap);
			foreach (KeyValuePair<object, object> lPair in lMap.ToList())
			{
				if (lPair.Key is Component && !(lPair.Key is Transform)) CopyFields(lPair.Key, lPair.Value, lMap);
			}
			lCopy.transform.rotation = nRot;
			lCopy.transform.position = nPos;
			foreach (GameObject lObj in lCopy.Tree()) Engine.Awaken(lObj);
			return nOriginal is GameObject ? lCopy : (Object)lMap[nOriginal];
		}

		static GameObject Clone(GameObject nSource, Transform nParent, Dictionary<object, object> nMap)
		{
			// Unity names an instantiated copy after its source with "(Clone)" added, but this
			// stub gives the copy and each of its children exactly the source's name, so lookups
			// by name find the copy and the original alike.
			GameObject lCopy = new GameObject(nSource.name);
			nMap[nSource] = lCopy;
			nMap[nSource.transform] = lCopy.transform;
			lCopy.active = nSource.active;
			lCopy.transform.localScale = nSource.transform.localScale;
			lCopy.transform.rotation = nSource.transform.rotation;
			lCopy.transform.position = nSource.transform.position;
			lCopy.transform.parent = nParent;
			foreach (Component lComp in nSource.components.Where(c => !(c is Transform)))
			{
				Component lNew = (Component)Activator.CreateInstance(lComp.GetType(), true);
				lNew.gameObject = lCopy;
				lCopy.components.Add(lNew);
				nMap[lComp] = lNew;
			}
			foreach (Transform lChild in nSource.transform.children) Clone(lChild.gameObject, lCopy.transform, nMap);
			return lCopy;
		}

		// Serialized state is the public fields; references inside the copied tree point at the copy.
		static void CopyFields(object nFrom, object nTo, Dictionary<object, object> nMap)
		{
			foreach (FieldInfo lField in nFrom.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (lField.DeclaringType == typeof(Object) || lField.DeclaringType == typeof(Component)) continue;
				lField.SetValue(nTo, CopyValue(lField.GetValue(nFrom), nMap));
			}
		}

		static object CopyValue(object nValue, Dictionary<object, object> nMap)
		{
			if (nValue is Material) return new Material((Material)nValue);
			if (nValue != null && nMap.ContainsKey(nValue)) return nMap[nValue];
			Array lArray = nValue as Array;
			if (lArray == null) return nValue;
			Array lNew = (Array)lArray.Clone();
			for (int i = 0; i < lNew.Length; i++) lNew.SetValue(CopyValue(lArray.GetValue(i), nMap), i);
			return lNew;
		}

		public static void Destroy(Object nObj) { if ((object)nObj != null) Engine.gDoomed.Add(nObj); }

		public static void DestroyImmediate(Object nObj)
		{
			if ((object)nObj == null || nObj.destroyed) return;
			GameObject lObj = nObj as GameObject;
			Component lComp = nObj as Component;
			if (lObj != null)
			{
				foreach (GameObject lPart in lObj.Tree()) { lPart.destroyed = true; foreach (Component c in lPart.components) c.destroyed = true; Engine.gObjects.Remove(lPart); }
				if (lObj.transform.parent != null) lObj.transform.parent.children.Remove(lObj.transform);
			}
			else if (lComp != null) lComp.gameObject.components.Remove(lComp);
			nObj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object nObj)
		{
			GameObject lObj = nObj as GameObject ?? ((Component)nObj).gameObject;
			lObj.keep = true;
		}

		/// <summary>
		/// Unity's ToString gives the name followed by the type in brackets, but this stub returns
		/// the bare name only.
		/// </summary>
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component>();
		public Transform transform;
		public bool active = true;
		internal bool keep;
		internal bool asset;

		public GameObject(string nName)
		{
			name = nName;
			asset = Engine.gMakingAssets;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!asset) Engine.gObjects.Add(this);
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform lChild in transform.children.ToList())
				foreach (GameObject lObj in lChild.gameObject.Tree()) yield return lObj;
		}

		public Component GetComponent(string nType) { return components.FirstOrDefault(c => c.GetType().Name == nType && !c.destroyed); }
		public Component GetComponent(Type nType) { return components.FirstOrDefault(c => nType.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component AddComponent(string nType)
		{
			Type lType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == nType && typeof(Component).IsAssignableFrom(t));
			return AddComponent(lType);
		}
		public Component AddComponent(Type nType)
		{
			Component lComp = (Component)Activator.CreateInstance(nType, true);
			lComp.gameObject = this;
			components.Add(lComp);
			if (!asset && !Engine.gLoading) Engine.Call(lComp, "Awake");
			return lComp;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public static GameObject Find(string nName) { return Engine.gObjects.FirstOrDefault(o => o.name == nName && o.active && !o.destroyed); }

		public void SendMessage(string nMethod)
		{
			foreach (Component lComp in components.ToList()) Engine.Call(lComp, nMethod);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public Component GetComponent(string nType) { return gameObject.GetComponent(nType); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator nRoutine)
		{
			if (nRoutine.MoveNext()) Engine.gRoutines.Add(nRoutine);
			return new Coroutine();
		}
	}

	public class Transform : Component
	{
		Vector3 pPos;
		/// <summary>
		/// In Unity, setting a parent's rotation or localScale also turns, moves and scales its
		/// children. Here both are plain fields, so they never touch the children, and only
		/// position carries them along.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public List<Transform> children = new List<Transform>();
		Transform pParent;

		// Positions are world positions; children move with their parent.
		public Vector3 position
		{
			get { return pPos; }
			set { Vector3 lMove = value - pPos; pPos = value; foreach (Transform c in children) c.position += lMove; }
		}

		public Transform parent
		{
			get { return pParent; }
			set
			{
				if (pParent != null) pParent.children.Remove(this);
				pParent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

		public void Rotate(Vector3 nEuler, Space nSpace)
		{
			rotation = nSpace == Space.Self ? rotation * Quaternion.Euler(nEuler) : Quaternion.Euler(nEuler) * rotation;
		}
		public void Rotate(float nX, float nY, float nZ) { Rotate(new Vector3(nX, nY, nZ), Space.Self); }

		public void LookAt(Vector3 nTarget, Vector3 nUp)
		{
			if ((nTarget - position).sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(nTarget - position, nUp);
		}

		/// <summary>
		/// Unity's Transform.Find also accepts paths such as "a/b" and searches below the direct
		/// children, but this stub compares the whole string with the names of direct children only
		/// and gives null for a path.
		/// </summary>
		public Transform Find(string nName) { return children.FirstOrDefault(c => c.gameObject.name == nName); }
		public Transform FindChild(string nName) { return Find(nName); }
	}
}
