// Stand-in for the Unity engine (UnityEngine): the host's handle on it (StandIn) and the frame loop that plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		internal static List<GameObject> s_lisScene = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> s_lisDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> s_lisCoroutine = new List<Coroutine>();
		internal static Dictionary<string, GameObject> s_dicPrefab = new Dictionary<string, GameObject>();
		internal static Dictionary<string, Object> s_dicAsset = new Dictionary<string, Object>();
		internal static int s_nPendingLevel = -1;
		static Dictionary<int, Action> s_dicLevel = new Dictionary<int, Action>();
		static HashSet<(Collider, Collider)> s_setOverlap = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> s_dicMsg = new Dictionary<(Type, string), MethodInfo>();

		public static List<string> OpenedURLs { get; } = new List<string>();
		public static List<string> Screenshots { get; } = new List<string>();
		public static bool Reachable { get; set; } = true;
		public static IEnumerable<GameObject> SceneObjects { get { return s_lisScene.ToArray(); } }

		public static void Reset()
		{
			ClearScene();
			s_dicLevel.Clear();
			s_dicPrefab.Clear();
			s_dicAsset.Clear();
			s_lisDestroy.Clear();
			OpenedURLs.Clear();
			Screenshots.Clear();
			Reachable = true;
			s_nPendingLevel = -1;
			Application.loadedLevel = 0;
			Time.deltaTime = 1f / 30f;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.frameCount = 0;
		}

		public static void RegisterLevel(int n, Action build) { s_dicLevel[n] = build; }

		public static void LoadLevelNow(int n)
		{
			Action build;
			if (!s_dicLevel.TryGetValue(n, out build)) throw new ArgumentException("Level " + n + " is not registered");
			s_nPendingLevel = -1;
			ClearScene();
			Application.loadedLevel = n;
			build();
			// The scene's objects wake once it is built, with their inspector values set.
			foreach (GameObject go in s_lisScene.ToArray()) if (go.transform.m_parent is null) AwakeTree(go);
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			if (!(prefab.transform.m_parent is null)) prefab.transform.m_parent.m_lisChild.Remove(prefab.transform);
			prefab.transform.m_parent = null;
			SetInScene(prefab, false);
			s_dicPrefab[path] = prefab;
		}

		public static GameObject CreatePrefab(string name) { return new GameObject(name, false); }

		public static void Frame(float dt = 1f / 30f)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> lis = new List<MonoBehaviour>();
			foreach (GameObject go in s_lisScene.ToArray())
				foreach (Component c in go.m_lisComp) if (c is MonoBehaviour mb) lis.Add(mb);

			foreach (MonoBehaviour mb in lis)
				if (!mb.m_bStarted && Live(mb))
				{
					mb.m_bStarted = true;
					IEnumerator ie = Send(mb, "Start", null) as IEnumerator;
					if (ie != null) mb.StartCoroutine(ie);
				}
			foreach (MonoBehaviour mb in lis) if (mb.m_bStarted && Live(mb)) Send(mb, "Update", null);
			foreach (Coroutine co in s_lisCoroutine.ToArray()) if (!co.m_bDone) Step(co);
			s_lisCoroutine.RemoveAll(co => co.m_bDone);
			foreach (MonoBehaviour mb in lis) if (mb.m_bStarted && Live(mb)) Send(mb, "LateUpdate", null);
			// OnGUI is sent once per frame here, while Unity calls it once per GUI event, several
			// times a frame.
			foreach (MonoBehaviour mb in lis) if (mb.m_bStarted && Live(mb)) Send(mb, "OnGUI", null);
			// Physics runs once per frame here, after OnGUI and with the frame's deltaTime, while
			// Unity steps it at a fixed timestep before Update and sends FixedUpdate, which this
			// loop never sends.
			Physics(Time.deltaTime);

			foreach (KeyValuePair<Object, float> kv in s_lisDestroy.ToArray())
				if (kv.Value <= Time.time) { s_lisDestroy.Remove(kv); DestroyNow(kv.Key); }

			if (s_nPendingLevel >= 0)
			{
				int n = s_nPendingLevel;
				s_nPendingLevel = -1;
				if (s_dicLevel.ContainsKey(n)) LoadLevelNow(n);
				else Console.WriteLine("Level '" + n + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		static bool Live(MonoBehaviour mb) { return !mb.m_bDestroyed && mb.enabled; }

		// Unity messages: public or private instance methods found by name, cached per type.
		internal static object Send(MonoBehaviour mb, string strMsg, object arg)
		{
			Type type = mb.GetType();
			MethodInfo mi;
			if (!s_dicMsg.TryGetValue((type, strMsg), out mi))
			{
				for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (m.Name == strMsg && !m.IsGenericMethod && m.GetParameters().Length <= (arg == null ? 0 : 1)) { mi = m; break; }
				s_dicMsg[(type, strMsg)] = mi;
			}
			if (mi == null) return null;
			try { return mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : new object[] { arg }, null); }
			catch (Exception e) { Report(type.Name + "." + strMsg, e); return null; }
		}

		static void Report(string strWhere, Exception e)
		{
			Console.WriteLine("Exception in " + strWhere + ": " + e.Message);
			string strStack = e.StackTrace ?? "";
			Console.WriteLine(strStack.Split('\n')[0].Trim());
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.m_bAwoken) return;
			mb.m_bAwoken = true;
			// Unity follows Awake with OnEnable for an enabled script, but this method sends no
			// OnEnable.
			Send(mb, "Awake", null);
		}

		internal static void AwakeTree(GameObject go)
		{
			foreach (Component c in go.m_lisComp.ToArray())
				if (c is MonoBehaviour mb && !mb.m_bDestroyed) Awake(mb);
				else if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
			foreach (Transform t in go.transform.m_lisChild.ToArray()) AwakeTree(t.m_go);
		}

		internal static void SetInScene(GameObject go, bool bIn)
		{
			if (go.m_bInScene != bIn)
			{
				go.m_bInScene = bIn;
				if (bIn) s_lisScene.Add(go); else s_lisScene.Remove(go);
			}
			foreach (Transform t in go.transform.m_lisChild) SetInScene(t.m_go, bIn);
		}

		// One step of a coroutine: runs it to its next yield.
		internal static void Step(Coroutine co)
		{
			MonoBehaviour mb = co.m_mb;
			if (mb.m_bDestroyed) { co.m_bDone = true; return; }
			if (co.m_nLastFrame == Time.frameCount) return;
			co.m_nLastFrame = Time.frameCount;
			IEnumerator ie = co.m_ie;
			try { co.m_bDone = !ie.MoveNext(); }
			catch (Exception e)
			{
				string strName = ie.GetType().Name;
				int n = strName.IndexOf('>');
				Report(mb.GetType().Name + "." + (strName.StartsWith("<") && n > 0 ? strName.Substring(1, n - 1) : strName), e);
				co.m_bDone = true;
			}
		}

		static void Physics(float dt)
		{
			List<Collider> lisCol = new List<Collider>();
			foreach (GameObject go in s_lisScene.ToArray())
			{
				foreach (Component c in go.m_lisComp)
				{
					// A body only moves by velocity times dt. Nothing in this step adds gravity or
					// pushes overlapping bodies apart, which Unity's physics does for a
					// non-kinematic Rigidbody with default settings.
					if (c is Rigidbody rb && !rb.isKinematic) go.transform.position += rb.velocity * dt;
					if (c is Collider col) lisCol.Add(col);
				}
			}
			lisCol.Sort((a, b) => a.m_nID.CompareTo(b.m_nID));
			Vector3[] aPos = lisCol.ConvertAll(c => c.transform.position).ToArray();
			Transform[] aRoot = lisCol.ConvertAll(c => c.transform.root).ToArray();
			HashSet<(Collider, Collider)> setNow = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < lisCol.Count; i++)
				for (int j = i + 1; j < lisCol.Count; j++)
				{
					Collider a = lisCol[i], b = lisCol[j];
					Vector3 pa = aPos[i], pb = aPos[j];
					// Unlike Unity, a contact here needs no Rigidbody and two triggers never meet.
					// Only the Enter messages and OnTriggerStay are sent, never OnCollisionStay or
					// the Exit messages.
					if (ReferenceEquals(aRoot[i], aRoot[j]) || (a.isTrigger && b.isTrigger) || (pa - pb).magnitude >= a.radius + b.radius) continue;
					setNow.Add((a, b));
					bool bTrigger = a.isTrigger || b.isTrigger;
					if (!s_setOverlap.Contains((a, b)))
					{
						if (bTrigger) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
						else
						{
							Vector3 mid = (pa + pb) / 2f;
							Message(a, "OnCollisionEnter", MakeCollision(b, mid, (pa - pb).normalized));
							Message(b, "OnCollisionEnter", MakeCollision(a, mid, (pb - pa).normalized));
						}
					}
					else if (bTrigger) { Message(a, "OnTriggerStay", b); Message(b, "OnTriggerStay", a); }
				}
			s_setOverlap = setNow;
		}

		static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal)
		{
			Collision col = new Collision();
			Transform t = other.transform;
			while (!(t is null) && t.GetComponent<Rigidbody>() is null) t = t.m_parent;
			col.gameObject = t is null ? other.gameObject : t.gameObject;
			col.contacts = new ContactPoint[] { new ContactPoint(point, normal) };
			return col;
		}

		// To the MonoBehaviours of the collider's object and of its root object, each once.
		static void Message(Collider col, string strMsg, object arg)
		{
			List<Component> lis = new List<Component>(col.gameObject.m_lisComp);
			GameObject goRoot = col.transform.root.gameObject;
			if (!ReferenceEquals(goRoot, col.gameObject)) lis.AddRange(goRoot.m_lisComp);
			foreach (Component c in lis) if (c is MonoBehaviour mb) Send(mb, strMsg, arg);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_bDestroyed) return;
			if (o is GameObject go)
			{
				Transform p = go.transform.m_parent;
				if (!(p is null)) { p.m_lisChild.Remove(go.transform); go.transform.m_parent = null; }
				DestroyTree(go);
			}
			else if (o is Component c)
			{
				// Unity logs an error when asked to destroy a Transform, but here the call does
				// nothing and reports nothing.
				if (c is Transform) return;
				c.m_bDestroyed = true;
				c.gameObject.m_lisComp.Remove(c);
			}
			else o.m_bDestroyed = true;
		}

		/// <summary>
		/// Scripts of a destroyed object get no OnDisable or OnDestroy here, both of which Unity
		/// sends them.
		/// </summary>
		static void DestroyTree(GameObject go)
		{
			go.m_bDestroyed = true;
			foreach (Component c in go.m_lisComp) c.m_bDestroyed = true;
			if (go.m_bInScene) { go.m_bInScene = false; s_lisScene.Remove(go); }
			foreach (Transform t in go.transform.m_lisChild) DestroyTree(t.m_go);
		}

		static void ClearScene()
		{
			foreach (GameObject go in s_lisScene.ToArray()) DestroyTree(go);
			s_lisCoroutine.Clear();
			s_setOverlap.Clear();
		}

		// Instantiate: the hierarchy and its components copied field by field, then references
		// into the original hierarchy pointed at the copies.
		internal static Object Clone(Object original, bool bPlace, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject goSrc = original as GameObject;
			if (goSrc is null && original is Component comp) goSrc = comp.gameObject;
			if (goSrc is null)
			{
				Object o = original is Material m ? m.Copy() : original.ShallowCopy();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject goNew = CloneTree(goSrc, null, map);
			foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) RemapFields(c, map);
			goNew.name = goSrc.name + "(Clone)";
			goNew.transform.position = bPlace ? position : goSrc.transform.position;
			goNew.transform.rotation = bPlace ? rotation : goSrc.transform.rotation;
			SetInScene(goNew, true);
			AwakeTree(goNew);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag;
			Transform t = go.transform, ts = src.transform;
			t.m_vPos = ts.m_vPos;
			t.m_qRot = ts.m_qRot;
			if (!(parent is null)) { t.m_parent = parent.transform; parent.transform.m_lisChild.Add(t); }
			foreach (Component c in src.m_lisComp)
			{
				if (c is Transform) continue;
				Component n = (Component)c.ShallowCopy();
				n.m_go = go;
				if (n is MonoBehaviour mb) { mb.m_bAwoken = false; mb.m_bStarted = false; }
				if (n is Renderer r) r.m_bOwnMat = false;
				go.m_lisComp.Add(n);
				map[c] = n;
			}
			foreach (Transform child in ts.m_lisChild) CloneTree(child.m_go, go, map);
			return go;
		}

		/// <summary>
		/// Every instance field is copied and remapped, private and non-serialized ones too.
		/// Unity's Instantiate copies only serialized fields and leaves the rest as a new instance
		/// would have them.
		/// </summary>
		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(c), nv = Remap(v, map, true);
					if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
				}
		}

		// Arrays and List<T> get a copy of their own (elements remapped), as each clone has its own.
		static object Remap(object v, Dictionary<Object, Object> map, bool bContainers)
		{
			Object o = v as Object;
			if (!(o is null)) { Object n; return map.TryGetValue(o, out n) ? n : v; }
			if (!bContainers) return v;
			if (v is Array a && a.Rank == 1)
			{
				Array copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, false), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType(), l.Count);
				foreach (object e in l) copy.Add(Remap(e, map, false));
				return copy;
			}
			// Any other reference, such as an instance of a plain [Serializable] class, stays
			// shared between the original and the clone. Unity's Instantiate gives the clone its
			// own copy.
			return v;
		}
	}
}
