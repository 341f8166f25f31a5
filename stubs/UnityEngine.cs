// Stand-in for the Unity engine (UnityEngine): objects, components, transform hierarchy, assets and engine services, run by StandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BigGustave;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
	public class Object
	{
		static int s_nNextID;
		internal int m_nID = ++s_nNextID;
		internal bool m_bDestroyed;
		string m_strName = "";

		public string name
		{
			get { Component c = this as Component; return c is null || c.m_go is null ? m_strName : c.m_go.name; }
			set { Component c = this as Component; if (c is null || c.m_go is null) m_strName = value; else c.m_go.name = value; }
		}

		public static implicit operator bool(Object o) { return !(o is null) && !o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool bA = !a, bB = !b;
			return bA || bB ? bA && bB : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return StandIn.Clone(original, true, position, rotation); }
		public static Object Instantiate(Object original) { return StandIn.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!(obj is null)) StandIn.s_lisDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> lis = new List<Object>();
			foreach (GameObject go in StandIn.s_lisScene)
			{
				if (type.IsInstanceOfType(go)) lis.Add(go);
				foreach (Component c in go.m_lisComp) if (type.IsInstanceOfType(c)) lis.Add(c);
			}
			Object[] a = (Object[])Array.CreateInstance(type, lis.Count);
			lis.CopyTo(a);
			return a;
		}

		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_nID = ++s_nNextID; o.m_bDestroyed = false; return o; }
	}

	public class GameObject : Object
	{
		internal List<Component> m_lisComp = new List<Component>();
		internal bool m_bInScene;
		Transform m_tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string strName, bool bInScene)
		{
			name = strName;
			m_tr = new Transform();
			m_tr.m_go = this;
			m_lisComp.Add(m_tr);
			m_bInScene = bInScene;
			if (bInScene) StandIn.s_lisScene.Add(this);
		}

		public Transform transform { get { return m_tr; } }
		public string tag { get; set; } = "Untagged";

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_go = this;
			m_lisComp.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!(mb is null) && m_bInScene) StandIn.Awake(mb);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_lisComp) if (c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in m_lisComp) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { List<T> lis = new List<T>(); foreach (Component c in m_lisComp) if (c is T) lis.Add((T)(object)c); return lis.ToArray(); }
		public T GetComponentInChildren<T>() { T[] a = GetComponentsInChildren<T>(); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>()
		{
			List<T> lis = new List<T>();
			CollectInChildren(this, lis);
			return lis.ToArray();
		}
		/// <summary>
		/// The includeInactive argument is ignored because this stub has no active state, so every
		/// component in the hierarchy is returned; in Unity, passing false skips components on
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(); }
		static void CollectInChildren<T>(GameObject go, List<T> lis)
		{
			foreach (Component c in go.m_lisComp) if (c is T) lis.Add((T)(object)c);
			foreach (Transform t in go.m_tr.m_lisChild) CollectInChildren(t.m_go, lis);
		}

		/// <summary>
		/// An unmatched tag gives null here, while Unity throws a UnityException for a tag not
		/// defined in its tag manager.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in StandIn.s_lisScene) if (go.tag == tag) return go;
			return null;
		}
		/// <summary>
		/// Only an exact name match is tried here, whereas Unity's GameObject.Find also walks a
		/// name containing '/' as a hierarchy path and skips inactive objects.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in StandIn.s_lisScene) if (go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken, m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_mb = this;
			co.m_ie = routine;
			StandIn.s_lisCoroutine.Add(co);
			StandIn.Step(co);
			return co;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_mb;
		internal IEnumerator m_ie;
		internal bool m_bDone;
		internal int m_nLastFrame = -1;
	}

	public class Transform : Component
	{
		internal Vector3 m_vPos;
		internal Quaternion m_qRot = Quaternion.identity;
		internal Transform m_parent;
		internal List<Transform> m_lisChild = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_vPos; } set { m_vPos = value; } }
		public Quaternion localRotation { get { return m_qRot; } set { m_qRot = value; } }
		public Vector3 position
		{
			get { return m_parent is null ? m_vPos : m_parent.TransformPoint(m_vPos); }
			set { m_vPos = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent is null ? m_qRot : m_parent.rotation * m_qRot; }
			set { m_qRot = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_qRot.eulerAngles; } set { m_qRot = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (!(t.m_parent is null)) t = t.m_parent; return t; } }
		public int childCount { get { return m_lisChild.Count; } }
		public Transform GetChild(int index) { return m_lisChild[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string strPart in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_lisChild) if (c.m_go.name == strPart) { found = c; break; }
				if (found is null) return null;
				t = found;
			}
			return t;
		}

		public void SetParent(Transform p)
		{
			for (Transform t = p; !(t is null); t = t.m_parent) if (ReferenceEquals(t, this)) return;
			Vector3 vPos = position;
			Quaternion qRot = rotation;
			if (!(m_parent is null)) m_parent.m_lisChild.Remove(this);
			m_parent = p;
			if (!(p is null))
			{
				p.m_lisChild.Add(this);
				StandIn.SetInScene(m_go, p.m_go.m_bInScene);
			}
			position = vPos;
			rotation = qRot;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_qRot = m_qRot * q;
			else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 v = worldPosition - position;
			if (v != Vector3.zero) rotation = Quaternion.LookRotation(v, worldUp);
		}
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = m_vPos + m_qRot * position;
			return m_parent is null ? v : m_parent.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			return Quaternion.Inverse(m_qRot) * ((m_parent is null ? position : m_parent.InverseTransformPoint(position)) - m_vPos);
		}
	}

	public class Renderer : Component
	{
		Material[] m_aMat = { new Material() };
		internal bool m_bOwnMat;

		public bool enabled { get; set; } = true;
		public Material material
		{
			get { Material[] a = materials; return a.Length > 0 ? a[0] : null; }
			set { materials = new Material[] { value }; }
		}
		public Material[] materials
		{
			get
			{
				if (!m_bOwnMat)
				{
					m_aMat = Array.ConvertAll(m_aMat, m => m is null ? null : m.Copy());
					m_bOwnMat = true;
				}
				return (Material[])m_aMat.Clone();
			}
			set { m_aMat = (Material[])value.Clone(); m_bOwnMat = true; }
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> m_dicTex = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_dicOffset = new Dictionary<string, Vector2>();

		public Material() { }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get { Texture t; return m_dicTex.TryGetValue("_MainTex", out t) ? t : null; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { m_dicTex[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_dicOffset[name] = value; }

		internal Material Copy()
		{
			Material m = (Material)ShallowCopy();
			m.m_dicTex = new Dictionary<string, Texture>(m_dicTex);
			m.m_dicOffset = new Dictionary<string, Vector2>(m_dicOffset);
			return m;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// A new Shader with the requested name is always returned, even for a name no shader has,
		/// whereas Unity returns null when it finds no such shader.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_aPix;

		public Texture2D(int width, int height) { Resize(width, height); }
		/// <summary>
		/// The format and mip-chain arguments are ignored: pixels are always stored as float Color
		/// values with no mipmaps, unlike Unity, where the format sets the storage.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
		void Resize(int w, int h) { this.width = w; this.height = h; m_aPix = new Color[w * h]; }
		internal void Fill(Color c) { for (int i = 0; i < m_aPix.Length; i++) m_aPix[i] = c; }

		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }

		public bool LoadImage(byte[] data)
		{
			Png png;
			// Only PNG data decodes here, through BigGustave; Unity's LoadImage also accepts JPG,
			// which this stub rejects by returning false.
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					m_aPix[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			PngBuilder b = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = m_aPix[y * width + x];
					b.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
				}
			return b.Save();
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		internal TextAsset(string strText) { text = strText; }
		public override string ToString() { return text; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, where a force off the
		/// centre of mass also spins the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	public class Collider : Component
	{
		public float radius = 1f;
		public bool isTrigger;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public class WheelCollider : Component
	{
		public float motorTorque { get; set; }
		public float steerAngle { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandIn.s_lisScene)
				{
					if (go.tag != "MainCamera") continue;
					foreach (Component c in go.m_lisComp) if (c is Camera cam && cam.enabled) return cam;
				}
				return null;
			}
		}
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = transform.InverseTransformDirection(position - transform.position);
			float fScale = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector3(Screen.width / 2f + v.x / v.z * fScale, Screen.height / 2f + v.y / v.z * fScale, v.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// <summary>
		/// Play and Stop only set the flag and no sound is made; playOnAwake starts nothing here,
		/// unlike Unity.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 30f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720, whereas Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string graphicsDeviceName { get { return "StandIn"; } }
		public static string graphicsDeviceVendor { get { return "StandIn"; } }
	}

	public static class Input
	{
		/// <summary>
		/// This is always empty, so touch-handling code never sees a touch.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Nothing is drawn here, whereas Unity shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIContent
	{
		public GUIContent() : this("") { }
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject go;
			if (StandIn.s_dicPrefab.TryGetValue(path, out go) && systemTypeInstance.IsInstanceOfType(go)) return go;
			string strBase = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			// Only .xml, .txt and .png files in a Resources folder beside the program are found;
			// Unity also loads types such as .json, .bytes and .jpg from the project's Resources
			// folders.
			foreach (string strExt in new string[] { ".xml", ".txt", ".png" })
			{
				Type t = strExt == ".png" ? typeof(Texture2D) : typeof(TextAsset);
				if (!systemTypeInstance.IsAssignableFrom(t) || !File.Exists(strBase + strExt)) continue;
				Object o;
				if (StandIn.s_dicAsset.TryGetValue(strBase + strExt, out o)) return o;
				if (t == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(strBase + strExt));
				else
				{
					Texture2D tex = new Texture2D(2, 2);
					if (!tex.LoadImage(File.ReadAllBytes(strBase + strExt))) continue;
					o = tex;
				}
				o.name = Path.GetFileName(path);
				StandIn.s_dicAsset[strBase + strExt] = o;
				return o;
			}
			return null;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(int index) { StandIn.s_nPendingLevel = index; }
		public static string persistentDataPath
		{
			get
			{
				// The folder comes from PERSISTENT_DATA_PATH or from PersistentData under the
				// current directory, and it is created on every read; Unity gives a fixed
				// per-application folder chosen by the platform.
				string str = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(str)) str = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(str);
				return str;
			}
		}
		/// <summary>
		/// The URL is only recorded in StandIn.OpenedURLs, and no browser opens.
		/// </summary>
		public static void OpenURL(string url) { StandIn.OpenedURLs.Add(url); }
		public static void CaptureScreenshot(string filename)
		{
			StandIn.Screenshots.Add(filename);
			// The saved file is an all-black image of the fixed screen size rather than the
			// rendered frame.
			Texture2D tex = new Texture2D(Screen.width, Screen.height);
			tex.Fill(Color.black);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), tex.EncodeToPNG());
		}
		public static NetworkReachability internetReachability
		{
			get { return StandIn.Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
	}
}
