// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object p_a, Object p_b)
		{
			bool aNull = (object)p_a == null || p_a.m_destroyed;
			bool bNull = (object)p_b == null || p_b.m_destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(p_a, p_b);
		}
		public static bool operator !=(Object p_a, Object p_b) { return !(p_a == p_b); }
		public static implicit operator bool(Object p_o) { return p_o != null; }
		public override bool Equals(object p_o) { return p_o is Object ? this == (Object)p_o : p_o == null && m_destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object p_obj) { if ((object)p_obj != null) Player.m_toDestroy.Add(p_obj); }
		public static Object Instantiate(Object p_original) { return Player.Clone(p_original, null, null); }
		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation) { return Player.Clone(p_original, p_position, p_rotation); }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal bool m_activeSelf = true;
		internal List<Component> m_components = new List<Component>();
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string p_name)
		{
			m_name = p_name;
			Transform t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			Player.m_all.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && !m_destroyed && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool p_value)
		{
			m_activeSelf = p_value;
			Player.SyncTree(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component GetComponent(Type p_type)
		{
			foreach (Component c in m_components) if (p_type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (c is T) l.Add((T)c);
			return l.ToArray();
		}

		public Component AddComponent(Type p_type)
		{
			foreach (RequireComponent r in p_type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_type) == null) AddComponent(r.m_type);
			Component c = (Component)Activator.CreateInstance(p_type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Player.Sync(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>First active object by name, or by a "/"-separated path.</summary>
		public static GameObject Find(string p_name)
		{
			string[] parts = p_name.Trim('/').Split('/');
			foreach (GameObject g in Player.m_all.ToArray())
			{
				if (g.m_name != parts[0] || !g.activeInHierarchy) continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string p_tag)
		{
			// Any string is accepted as a tag here, and one that no object carries gives an empty
			// array. Unity throws for a tag that is not defined in the project.
			return Player.m_all.FindAll(g => g.tag == p_tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_live, m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Camera camera { get { return m_gameObject.camera; } }

		public Component GetComponent(Type p_type) { return m_gameObject.GetComponent(p_type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; Player.Sync(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_routines = new List<Coroutine>();

		/// <summary>Runs to the first yield now, then resumes once a frame.</summary>
		public Coroutine StartCoroutine(IEnumerator p_routine)
		{
			Coroutine c = new Coroutine();
			c.m_owner = this;
			c.m_routine = p_routine;
			m_routines.RemoveAll(r => r.m_done);
			m_routines.Add(c);
			Player.m_coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_routines) c.m_done = true;
			m_routines.Clear();
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal double m_until;
		internal bool m_done;
		internal int m_frame;

		internal bool Ready()
		{
			if (m_wait is WaitForSeconds) return Player.m_time >= m_until - 1e-6;
			return m_wait is WWW ? ((WWW)m_wait).isDone : !(m_wait is Coroutine) || ((Coroutine)m_wait).m_done;
		}

		internal void Advance()
		{
			m_frame = Player.m_frame;
			if (!m_routine.MoveNext())
			{
				m_done = true;
				return;
			}
			m_wait = m_routine.Current;
			if (m_wait is WaitForSeconds) m_until = Player.m_time + ((WaitForSeconds)m_wait).m_seconds;
			else if (m_wait is IEnumerator) m_wait = m_owner.StartCoroutine((IEnumerator)m_wait);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float p_seconds) { m_seconds = p_seconds; }
	}

	/// <summary>Placement: world position is the parent's world position plus localPosition (no parent rotation or scale).</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = pos;
				rotation = rot;
				Player.SyncTree(gameObject);
			}
		}
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int p_index) { return m_children[p_index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		/// <summary>Direct child by name, or a "/"-separated path of children.</summary>
		public Transform Find(string p_name)
		{
			Transform t = this;
			foreach (string part in p_name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.m_gameObject.m_name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string p_name) { return Find(p_name); }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}
		public Quaternion rotation
		{
			// Parent and child angles are summed per axis in this stub, whereas Unity multiplies
			// quaternions. The two agree only for turns about a single axis, such as the z axis of
			// a 2D scene.
			get { return m_parent == null ? localRotation : Quaternion.Euler(m_parent.rotation.m_euler + localRotation.m_euler); }
			set { localRotation = m_parent == null ? value : Quaternion.Euler(value.m_euler - m_parent.rotation.m_euler); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// The angles are added to the local ones, unlike Unity's Rotate, which composes
		/// quaternions. The result matches Unity only for a turn about one axis.
		/// </summary>
		public void Rotate(float p_x, float p_y, float p_z) { localRotation = Quaternion.Euler(localRotation.m_euler + new Vector3(p_x, p_y, p_z)); }
		public void Rotate(Vector3 p_euler) { Rotate(p_euler.x, p_euler.y, p_euler.z); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_type;
		public RequireComponent(Type p_type) { m_type = p_type; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string p_menu) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
