// Stand-in for the Unity player loop: scenes, frames, messages, Instantiate copies and the input feed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Drives the stand-in engine for the host and the tests.</summary>
	public static class Player
	{
		/// <summary>Fixed frame time (Time.deltaTime).</summary>
		public static float Step = 1f / 30f;
		/// <summary>Silences Debug.Log*.</summary>
		public static bool Quiet;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static string Clipboard;
		public static string CurrentScene { get; private set; }

		internal static List<GameObject> m_all = new List<GameObject>();
		internal static List<Object> m_toDestroy = new List<Object>();
		internal static List<Coroutine> m_coroutines = new List<Coroutine>();
		internal static double m_time;
		internal static int m_frame;
		internal static string m_pendingLevel;
		static bool m_building;
		static Dictionary<string, KeyValuePair<string, Action>> m_scenes = new Dictionary<string, KeyValuePair<string, Action>>(StringComparer.OrdinalIgnoreCase);
		static List<KeyValuePair<double, Action>> m_scheduled = new List<KeyValuePair<double, Action>>();
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> m_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static string m_prefsPath;

		/// <summary>PlayerPrefs file; default: env PLAYERPREFS_PATH, else ~/.playerprefs.json. Setting it reloads the keys.</summary>
		public static string PrefsPath
		{
			get { return m_prefsPath ?? (m_prefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json")); }
			set { m_prefsPath = value; PlayerPrefs.m_data = null; }
		}

		public static void RegisterScene(string p_name, Action p_builder) { m_scenes[p_name] = new KeyValuePair<string, Action>(p_name, p_builder); }

		/// <summary>Destroys every object and runs the scene's builder; Awake/OnEnable follow once it returns.</summary>
		public static void LoadScene(string p_name)
		{
			KeyValuePair<string, Action> scene;
			if (!m_scenes.TryGetValue(p_name, out scene))
			{
				Debug.LogError("Scene '" + p_name + "' couldn't be loaded: not registered");
				return;
			}
			ClearScene();
			CurrentScene = scene.Key;
			m_building = true;
			try { scene.Value(); }
			finally { m_building = false; }
			foreach (GameObject g in m_all.ToArray()) SyncObject(g);
		}

		/// <summary>All live objects, roots first, depth-first.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get
			{
				List<GameObject> l = new List<GameObject>();
				foreach (GameObject g in m_all) if (g.transform.m_parent == null) AddTree(g, l);
				return l;
			}
		}
		static void AddTree(GameObject p_g, List<GameObject> p_list)
		{
			p_list.Add(p_g);
			foreach (Transform t in p_g.transform.m_children) AddTree(t.gameObject, p_list);
		}

		/// <summary>Plays one frame: scheduled actions, Start, Update, coroutines, LateUpdate, Destroy, then a pending LoadLevel.</summary>
		public static void Frame()
		{
			m_frame++;
			// Game time moves on by the fixed Step every frame, unlike Unity, where Time.deltaTime
			// follows the real time each frame took.
			m_time += Step;
			Input.BeginFrame();
			foreach (KeyValuePair<double, Action> s in m_scheduled.ToArray())
			{
				if (s.Key > m_time + 1e-6) continue;
				m_scheduled.Remove(s);
				s.Value();
			}
			List<Component> comps = new List<Component>();
			foreach (GameObject g in m_all) comps.AddRange(g.m_components);
			foreach (Component c in comps)
			{
				if (!c.m_live || c.m_destroyed || c.m_started) continue;
				c.m_started = true;
				Send(c, "Start");
			}
			foreach (Component c in comps) if (c.m_live && c.m_started && !c.m_destroyed) Send(c, "Update");
			foreach (Coroutine co in m_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) co.m_done = true;
				else if (co.m_frame != m_frame && co.Ready()) co.Advance();
			}
			m_coroutines.RemoveAll(co => co.m_done);
			foreach (Component c in comps) if (c.m_live && c.m_started && !c.m_destroyed) Send(c, "LateUpdate");
			while (m_toDestroy.Count > 0)
			{
				Object[] list = m_toDestroy.ToArray();
				m_toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Input.EndFrame();
			if (m_pendingLevel != null)
			{
				string level = m_pendingLevel;
				m_pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>Plays frames for that much game time.</summary>
		public static void Run(float p_seconds)
		{
			double end = m_time + p_seconds - 1e-6;
			while (m_time < end) Frame();
		}

		/// <summary>Runs an action at the start of the first frame at least that much game time from now.</summary>
		public static void Schedule(float p_delay, Action p_action) { m_scheduled.Add(new KeyValuePair<double, Action>(m_time + p_delay, p_action)); }

		public static void PressKey(KeyCode p_key) { Input.m_pendingKeys.Add(p_key); }
		/// <summary>One finger for the next frame; then Began/Moved become Stationary and Ended/Canceled lift it.</summary>
		public static void SetTouch(Vector2 p_position, TouchPhase p_phase) { Input.m_fedTouch = new Touch { position = p_position, phase = p_phase }; }
		/// <summary>Pointer position and left button state from the next frame on (stays until changed).</summary>
		public static void SetMouse(Vector3 p_position, bool p_down) { Input.mousePosition = p_position; Input.m_wantDown = p_down; }
		/// <summary>Sends OnMouseDown to the object's active components now.</summary>
		public static void Tap(GameObject p_object)
		{
			foreach (Component c in p_object.m_components.ToArray()) if (c.m_live) Send(c, "OnMouseDown");
		}

		/// <summary>Empties the scene and the engine state: time, input, Random, urls, quit flag, clipboard, schedule, screen.</summary>
		public static void Reset()
		{
			ClearScene();
			CurrentScene = null;
			m_time = 0;
			m_frame = 0;
			m_pendingLevel = null;
			m_scheduled.Clear();
			Input.Reset();
			// Random is seeded again with the fixed SEED, so each reset repeats the same numbers.
			// Unity does not return its generator to a fixed seed.
			Random.m_random = new System.Random(Random.SEED);
			OpenedUrls.Clear();
			QuitRequested = false;
			Clipboard = null;
			// The screen is set to a fixed 640 by 960, whereas Unity reports the real display or
			// window size.
			Screen.width = 640;
			Screen.height = 960;
		}

		static void ClearScene()
		{
			foreach (GameObject g in m_all.ToArray()) if (g.transform.m_parent == null) DestroyNow(g);
			m_all.Clear();
			m_toDestroy.Clear();
			m_coroutines.Clear();
		}

		internal static void DestroyNow(Object p_obj)
		{
			if (p_obj.m_destroyed) return;
			GameObject g = p_obj as GameObject;
			if (g != null)
			{
				foreach (Transform t in g.transform.m_children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in g.m_components.ToArray()) Kill(c);
				g.m_destroyed = true;
				if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform);
				m_all.Remove(g);
			}
			else if (p_obj is Component)
			{
				Kill((Component)p_obj);
				((Component)p_obj).m_gameObject.m_components.Remove((Component)p_obj);
			}
			else p_obj.m_destroyed = true;
		}

		static void Kill(Component p_c)
		{
			if (p_c.m_live)
			{
				p_c.m_live = false;
				Send(p_c, "OnDisable");
			}
			if (p_c.m_awoken) Send(p_c, "OnDestroy");
			p_c.m_destroyed = true;
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object and `enabled`.</summary>
		internal static void Sync(Component p_c)
		{
			if (m_building || p_c.m_destroyed) return;
			bool active = p_c.m_gameObject.activeInHierarchy;
			if (active && !p_c.m_awoken)
			{
				p_c.m_awoken = true;
				Send(p_c, "Awake");
				active = p_c.m_gameObject.activeInHierarchy;
			}
			if (!active && p_c is MonoBehaviour) ((MonoBehaviour)p_c).StopAllCoroutines();
			bool want = active && p_c.m_awoken && !p_c.m_destroyed && (!(p_c is Behaviour) || ((Behaviour)p_c).m_enabled);
			if (want == p_c.m_live) return;
			p_c.m_live = want;
			Send(p_c, want ? "OnEnable" : "OnDisable");
		}

		static void SyncObject(GameObject p_g)
		{
			foreach (Component c in p_g.m_components.ToArray()) Sync(c);
		}

		internal static void SyncTree(GameObject p_g)
		{
			if (m_building) return;
			SyncObject(p_g);
			foreach (Transform t in p_g.transform.m_children.ToArray()) SyncTree(t.gameObject);
		}

		/// <summary>Calls the most derived parameterless method of that name (any access), if there is one.</summary>
		internal static void Send(Component p_c, string p_method)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(p_c.GetType(), p_method);
			MethodInfo m;
			if (!m_methods.TryGetValue(key, out m))
			{
				for (Type t = p_c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
					m = t.GetMethod(p_method, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				m_methods[key] = m;
			}
			if (m == null) return;
			object r = m.Invoke(p_c, BindingFlags.DoNotWrapExceptions, null, null, null);
			if (r is IEnumerator && p_c is MonoBehaviour) ((MonoBehaviour)p_c).StartCoroutine((IEnumerator)r);
		}

		/// <summary>Instantiate: copies a GameObject tree (or a component's), re-pointing references inside it.</summary>
		internal static Object Clone(Object p_original, Vector3? p_position, Quaternion? p_rotation)
		{
			GameObject src = p_original is Component ? ((Component)p_original).gameObject : p_original as GameObject;
			if (src == null) return p_original.ShallowCopy();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			GameObject copy = CopyTree(src, map, originals);
			copy.m_name += "(Clone)";
			foreach (Component c in originals) CopyFields(c, (Component)map[c], map);
			if (p_position.HasValue) copy.transform.localPosition = p_position.Value;
			if (p_rotation.HasValue) copy.transform.localRotation = p_rotation.Value;
			SyncTree(copy);
			return (Object)map[p_original];
		}

		static GameObject CopyTree(GameObject p_src, Dictionary<object, object> p_map, List<Component> p_originals)
		{
			GameObject g = new GameObject(p_src.m_name) { tag = p_src.tag, layer = p_src.layer, m_activeSelf = p_src.m_activeSelf };
			Transform st = p_src.transform, t = g.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			p_map[p_src] = g;
			p_map[st] = t;
			foreach (Component c in p_src.m_components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_gameObject = g;
				g.m_components.Add(cc);
				p_map[c] = cc;
				p_originals.Add(c);
			}
			foreach (Transform child in st.m_children)
			{
				Transform ct = CopyTree(child.gameObject, p_map, p_originals).transform;
				ct.m_parent = t;
				t.m_children.Add(ct);
			}
			return g;
		}

		const BindingFlags FIELDS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Game scripts: the fields Unity serializes; the stand-ins' own types: every field.</summary>
		static void CopyFields(Component p_src, Component p_dst, Dictionary<object, object> p_map)
		{
			if (p_src is Behaviour) ((Behaviour)p_dst).m_enabled = ((Behaviour)p_src).m_enabled;
			for (Type t = p_src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FIELDS))
				{
					if (t.Assembly == typeof(Object).Assembly || ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serialized(f.FieldType)))
						f.SetValue(p_dst, CopyValue(f.GetValue(p_src), p_map));
				}
			}
			Renderer r = p_dst as Renderer;
			if (r != null && r.m_material != null) r.m_material = new Material(r.m_material);
		}

		static bool Serialized(Type p_t)
		{
			if (p_t.IsArray) p_t = p_t.GetElementType();
			else if (p_t.IsGenericType) return p_t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(p_t.GetGenericArguments()[0]);
			return !typeof(Delegate).IsAssignableFrom(p_t) && !p_t.IsInterface && !p_t.IsGenericType;
		}

		/// <summary>References into the copied tree are re-pointed; lists, arrays and plain [Serializable] (or stand-in) objects are copied.</summary>
		static object CopyValue(object p_v, Dictionary<object, object> p_map)
		{
			object mapped;
			if (p_v == null || p_v is string || p_v.GetType().IsValueType) return p_v;
			if (p_map.TryGetValue(p_v, out mapped) || p_v is Object) return mapped ?? p_v;
			Type t = p_v.GetType();
			if (p_v is Delegate)
			{
				Delegate r = null;
				foreach (Delegate d in ((Delegate)p_v).GetInvocationList())
					r = Delegate.Combine(r, d.Target != null && p_map.TryGetValue(d.Target, out mapped) ? Delegate.CreateDelegate(t, mapped, d.Method) : d);
				return r;
			}
			if (p_v is Array)
			{
				Array a = (Array)((Array)p_v).Clone();
				p_map[p_v] = a;
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), p_map), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				p_map[p_v] = l;
				foreach (object o in (IList)p_v) l.Add(CopyValue(o, p_map));
				return l;
			}
			if (t.IsGenericType || t.Assembly == typeof(object).Assembly || !(t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false))) return p_v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			p_map[p_v] = copy;
			for (; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(FIELDS)) f.SetValue(copy, CopyValue(f.GetValue(p_v), p_map));
			return copy;
		}
	}
}
