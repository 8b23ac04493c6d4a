// Stand-in for the Unity engine: the player loop, coroutines, messages, Instantiate and Destroy,
// and the blank placeholders that stand for the unwritten scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string Name;
		internal object Waiting;
		internal float ResumeTime;
		internal int YieldFrame;
		internal int YieldFixedStep;
		internal bool Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitUntil : YieldInstruction
	{
		internal Func<bool> Predicate;
		public WaitUntil(Func<bool> predicate) { Predicate = predicate; }
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<string> Errors = new List<string>();
		static readonly List<Object> Doomed = new List<Object>();
		static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly string[] Lifecycle = { "Start", "FixedUpdate", "Update", "LateUpdate" };
		// The behaviours with a lifecycle method, and the colliders and rigidbodies, as the loop visits them.
		internal static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
		internal static readonly List<Component> Bodies = new List<Component>();
		static float Accumulator;
		static int FixedSteps;

		internal static void Register(GameObject go)
		{
			Objects.Add(go);
		}

		internal static void Track(Component c)
		{
			if (c is Collider || c is Rigidbody) Bodies.Add(c);
			if (c is MonoBehaviour b)
				foreach (string name in Lifecycle)
					if (Find(b.GetType(), name, null, false) != null)
					{
						Scripts.Add(b);
						return;
					}
		}

		internal static void Reset()
		{
			foreach (GameObject go in Objects) Kill(go);
			Objects.Clear();
			Scripts.Clear();
			Bodies.Clear();
			Doomed.Clear();
			Coroutines.Clear();
			Errors.Clear();
			Accumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reset();
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e.ToString());
			Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		// Awake runs once for each behaviour, when its GameObject is first active in the hierarchy.
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			// Only Awake is sent here; Unity also sends OnEnable to each enabled behaviour right
			// after its Awake.
			foreach (Component c in go.Components.ToArray())
				if (c is MonoBehaviour b && !b.Awoken && !b.Destroyed)
				{
					b.Awoken = true;
					Call(b, "Awake", null, false);
				}
			foreach (Transform child in go.transform.Children.ToArray()) Awaken(child.gameObject);
		}

		static MethodInfo Find(Type type, string name, object value, bool withValue)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			if (!Methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) list.Add(m);
				found = list.ToArray();
				Methods[key] = found;
			}
			if (withValue)
				foreach (MethodInfo m in found)
				{
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			foreach (MethodInfo m in found)
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// Calls a message on a behaviour. A method that returns IEnumerator is started as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, object value, bool withValue)
		{
			MethodInfo m = Find(b.GetType(), name, value, withValue);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if (result is IEnumerator routine) StartCoroutine(b, routine, null);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, Name = name };
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object value, bool withValue)
		{
			MethodInfo m = Find(owner.GetType(), name, value, withValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			try
			{
				IEnumerator routine = (IEnumerator)m.Invoke(owner, m.GetParameters().Length == 1 ? new object[] { value } : null);
				return StartCoroutine(owner, routine, name);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in Coroutines)
				if (co.Owner == owner && (name == null || co.Name == name)) co.Done = true;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.Routine.MoveNext())
				{
					co.Done = true;
					return;
				}
			}
			catch (Exception e)
			{
				LogException(e);
				co.Done = true;
				return;
			}
			object waiting = co.Routine.Current;
			co.YieldFrame = Time.frameCount;
			co.YieldFixedStep = FixedSteps;
			if (waiting is WaitForSeconds seconds) co.ResumeTime = Time.time + seconds.Seconds;
			if (waiting is IEnumerator nested) waiting = StartCoroutine(co.Owner, nested, null);
			co.Waiting = waiting;
		}

		enum Phase { Fixed, Update, EndOfFrame }

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.Waiting;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed && FixedSteps > co.YieldFixedStep;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update || Time.frameCount <= co.YieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.ResumeTime;
			if (w is WaitUntil until) return until.Predicate();
			if (w is Coroutine other) return other.Done;
			if (w is WWW request) return request.isDone;
			return true;
		}

		static void Resume(Phase phase)
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.Done) continue;
				if (co.Owner.Destroyed || !co.Owner.gameObject.activeInHierarchy) co.Done = true;
				else if (Ready(co, phase)) Step(co);
			}
			Coroutines.RemoveAll(co => co.Done);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in Scripts)
				if (b.enabled && b.Awoken && !b.Destroyed && b.gameObject.activeInHierarchy) list.Add(b);
			return list;
		}

		internal static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (MonoBehaviour b in Behaviours())
				if (!b.Started)
				{
					b.Started = true;
					Call(b, "Start", null, false);
				}
			Accumulator += deltaTime;
			// Nothing caps this loop: a frame of 1 second at a fixedDeltaTime of 0.02 runs 50
			// fixed steps, whereas Unity limits how much time one frame may catch up by
			// Time.maximumDeltaTime.
			while (Accumulator >= Time.fixedDeltaTime)
			{
				Accumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate", null, false);
				Physics.Step(Time.fixedDeltaTime);
				FixedSteps++;
				Resume(Phase.Fixed);
				Time.deltaTime = deltaTime;
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.Started) Call(b, "Update", null, false);
			Resume(Phase.Update);
			foreach (MonoBehaviour b in Behaviours())
				if (b.Started) Call(b, "LateUpdate", null, false);
			Resume(Phase.EndOfFrame);
			Input.EndFrame();
			foreach (Object o in Doomed.ToArray()) Remove(o);
			if (Doomed.Count > 0)
			{
				Objects.RemoveAll(x => x.Destroyed);
				Scripts.RemoveAll(x => x.Destroyed);
				Bodies.RemoveAll(x => x.Destroyed);
			}
			Doomed.Clear();
		}

		internal static void Destroy(Object o)
		{
			if (!Object.IsNull(o)) Doomed.Add(o);
		}

		/// <summary>
		/// Destroyed objects and components are only flagged and unlinked here; unlike Unity, no
		/// OnDisable or OnDestroy message is sent to their behaviours.
		/// </summary>
		static void Remove(Object o)
		{
			if (o is GameObject go)
			{
				if (go.transform.Parent != null) go.transform.Parent.Children.Remove(go.transform);
				go.transform.Parent = null;
				Kill(go);
			}
			else if (o is Component c)
			{
				c.gameObject.Components.Remove(c);
				c.Destroyed = true;
			}
			else o.Destroyed = true;
		}

		static void Kill(GameObject go)
		{
			go.Destroyed = true;
			go.transform.Destroyed = true;
			foreach (Component c in go.Components) c.Destroyed = true;
			foreach (Transform child in go.transform.Children) Kill(child.gameObject);
		}

		// Instantiate copies the GameObject with its children, components and serialized fields. A
		// reference to a part of the original is pointed at the same part of the copy.
		internal static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (original is GameObject go) return (T)(Object)CloneTree(go, map);
			if (original is Component c)
			{
				CloneTree(c.gameObject, map);
				return (T)map[c];
			}
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, map, typeof(object));
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject root = CopyObjects(original, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, typeof(Component));
			Awaken(root);
			return root;
		}

		static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.Blank);
			copy.layer = source.layer;
			copy.ActiveSelf = source.ActiveSelf;
			if (copy.transform.GetType() != source.transform.GetType())
				copy.SetTransform((Transform)Activator.CreateInstance(source.transform.GetType(), true));
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.Components)
			{
				if (c.Destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.Owner = copy;
				copy.Components.Add(d);
				Track(d);
				map[c] = d;
			}
			foreach (Transform child in source.transform.Children)
			{
				GameObject childCopy = CopyObjects(child.gameObject, map);
				childCopy.transform.Parent = copy.transform;
				copy.transform.Children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(object source, object copy, Dictionary<Object, Object> map, Type stop)
		{
			for (Type t = source.GetType(); t != null && t != stop && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					// A private field of a game script is never copied, so the clone keeps its
					// initial value, whereas Unity copies private fields marked SerializeField.
					if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) continue;
					f.SetValue(copy, CopyValue(f.GetValue(source), map));
				}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (Host.IsSerializableClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map, typeof(object));
				return copy;
			}
			// Any other reference, such as a Dictionary, ends up shared by the original and its
			// clone; Unity doesn't serialize such a field and leaves the clone's at its initial
			// value.
			return value;
		}
	}

	/// <summary>
	/// What the stand-in offers its host in place of the Unity player: loading the unwritten scene as
	/// blank placeholders, running frames, and the touches of the device.
	/// </summary>
	public static class Host
	{
		public const int PlaceholdersPerArray = 4;

		// Every exception that a script threw; the player logs it and goes on, as Unity does.
		public static IList<string> Errors { get { return Runtime.Errors; } }

		public static List<GameObject> Objects
		{
			get { return Runtime.Objects.FindAll(go => !go.Destroyed); }
		}

		public static void Reset()
		{
			Runtime.Reset();
		}

		public static void Frame(float deltaTime)
		{
			Runtime.Frame(deltaTime);
		}

		public static void Touch(TouchPhase phase, Vector2 position)
		{
			Input.Set(phase, position);
		}

		// The components of type T on the live objects of that name, without making any.
		public static List<T> Components<T>(string name) where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Runtime.Objects)
				if (!go.Destroyed && (name == null || go.name == name))
					foreach (Component c in go.Components)
						if (c is T t && !c.Destroyed) found.Add(t);
			return found;
		}

		// A transform's parent, without making one for a blank placeholder.
		public static Transform Parent(Transform t)
		{
			return t.Parent;
		}

		public static GameObject Blank(string name)
		{
			return new GameObject(name, true);
		}

		// Invokes a button's listeners, as a tap would; false when it has none.
		public static bool Click(UI.Button button)
		{
			// Listeners run even when the button isn't interactable or its GameObject is inactive,
			// where a tap in Unity would do nothing.
			if (button.onClick.Count == 0) return false;
			button.onClick.Invoke();
			return true;
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsArray && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
		}

		/// <summary>
		/// Fills every unassigned public field the way a scene would: an object field gets a blank
		/// placeholder named after the field, an array of them PlaceholdersPerArray placeholders, and a
		/// [Serializable] class an instance that is filled the same way.
		/// </summary>
		public static void Fill(object target)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (typeof(Object).IsAssignableFrom(t))
				{
					if (Object.IsNull((Object)value)) f.SetValue(target, Placeholder(t, f.Name));
				}
				else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
				{
					if (value != null) continue;
					Array array = Array.CreateInstance(t.GetElementType(), PlaceholdersPerArray);
					for (int i = 0; i < array.Length; i++) array.SetValue(Placeholder(t.GetElementType(), f.Name + i), i);
					f.SetValue(target, array);
				}
				else if (value == null && IsSerializableClass(t))
				{
					object instance = Activator.CreateInstance(t, true);
					Fill(instance);
					f.SetValue(target, instance);
				}
			}
		}

		public static Object Placeholder(Type type, string name)
		{
			if (type == typeof(GameObject)) return Blank(name);
			if (typeof(Component).IsAssignableFrom(type)) return Blank(name).GetComponent(type);
			if (type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}
}
