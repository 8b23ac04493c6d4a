// Stand-in for the Unity engine: objects, GameObjects, components, behaviours and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool Destroyed;
		[NonSerialized] string ObjectName = string.Empty;

		public virtual string name { get { return ObjectName; } set { ObjectName = value; } }

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.Destroyed;
		}
		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && Destroyed);
		}
		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
		public override string ToString()
		{
			return name;
		}
		public static void Destroy(Object obj)
		{
			Runtime.Destroy(obj);
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return Runtime.Instantiate(original);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> Components = new List<Component>();
		[NonSerialized] internal bool ActiveSelf = true;
		// A blank placeholder stands for a part of the unwritten scene. It answers parent, children
		// and components with more blank placeholders, made on first use.
		[NonSerialized] internal bool Blank;
		[NonSerialized] Transform OwnTransform;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool blank)
		{
			this.name = name;
			Blank = blank;
			OwnTransform = blank ? new RectTransform() : new Transform();
			OwnTransform.Owner = this;
			Runtime.Register(this);
		}
		internal void SetTransform(Transform t)
		{
			OwnTransform = t;
			t.Owner = this;
		}
		public Transform transform { get { return OwnTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return ActiveSelf && (OwnTransform.Parent == null || OwnTransform.Parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			ActiveSelf = value;
			if (value) Runtime.Awaken(this);
			// A body leaves the physics scene with its object, and comes back at rest.
			else foreach (Component c in Components) if (c is Rigidbody body) body.velocity = body.angularVelocity = Vector3.zero;
		}
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Owner = this;
			Components.Add(c);
			Runtime.Track(c);
			Runtime.Awaken(this);
			return c;
		}
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}
		public Component GetComponent(Type type)
		{
			if (type.IsInstanceOfType(OwnTransform)) return OwnTransform;
			foreach (Component c in Components)
				if (type.IsInstanceOfType(c) && !c.Destroyed) return c;
			if (Blank && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type)) return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> found) where T : Component
		{
			if (!go.activeInHierarchy) return;
			// Transforms never sit in Components, so asking for Transform or RectTransform finds
			// none here. Unity returns the transform of every object it searches.
			foreach (Component c in go.Components)
				if (c is T t && !c.Destroyed) found.Add(t);
			foreach (Transform child in go.OwnTransform.Children) Collect(child.gameObject, found);
		}
		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}
		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in Components.ToArray())
				if (c is MonoBehaviour b && !c.Destroyed)
					received |= Runtime.Call(b, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject Owner;

		public override string name { get { return Owner.name; } set { Owner.name = value; } }
		public GameObject gameObject { get { return Owner; } }
		public Transform transform { get { return Owner.transform; } }
		public Component GetComponent(Type type)
		{
			return Owner.GetComponent(type);
		}
		public T GetComponent<T>() where T : Component
		{
			return Owner.GetComponent<T>();
		}
		public void SendMessage(string methodName, object value)
		{
			Owner.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so setting it runs no OnEnable or OnDisable, unlike Unity, where
		/// changing enabled calls them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool Awoken;
		[NonSerialized] internal bool Started;

		public static void print(object message)
		{
			Debug.Log(message);
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Runtime.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName)
		{
			return Runtime.StartCoroutine(this, methodName, null, false);
		}
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Runtime.StartCoroutine(this, methodName, value, true);
		}
		public void StopCoroutine(string methodName)
		{
			Runtime.StopCoroutine(this, methodName);
		}
		public void StopAllCoroutines()
		{
			Runtime.StopCoroutine(this, null);
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform Parent;
		[NonSerialized] internal List<Transform> Children = new List<Transform>();
		Vector3 EulerHint;
		bool HintValid = true;
		Quaternion LocalRotation = Quaternion.identity;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Quaternion localRotation
		{
			get { return LocalRotation; }
			set { LocalRotation = value; HintValid = false; }
		}
		public Vector3 localEulerAngles
		{
			get { return HintValid ? EulerHint : LocalRotation.eulerAngles; }
			set { LocalRotation = Quaternion.Euler(value); EulerHint = Normalized(value); HintValid = true; }
		}
		static Vector3 Normalized(Vector3 e)
		{
			return new Vector3(Mathf.Repeat(e.x, 360), Mathf.Repeat(e.y, 360), Mathf.Repeat(e.z, 360));
		}
		public Transform parent
		{
			get
			{
				if (Parent == null && gameObject.Blank)
				{
					GameObject holder = new GameObject(name + " (parent)", true);
					Attach(holder.transform, -1);
				}
				return Parent;
			}
			set { SetParent(value); }
		}
		void Attach(Transform newParent, int index)
		{
			if (Parent != null) Parent.Children.Remove(this);
			Parent = newParent;
			if (newParent == null) return;
			if (index < 0) newParent.Children.Add(this);
			else newParent.Children.Insert(index, this);
		}
		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			Attach(newParent, -1);
			position = worldPosition;
			rotation = worldRotation;
			Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
			localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			if (newParent != null && newParent.gameObject.activeInHierarchy) Runtime.Awaken(gameObject);
		}
		static float Divide(float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}
		public Vector3 position
		{
			get { return Parent == null ? localPosition : Parent.TransformPoint(localPosition); }
			set { localPosition = Parent == null ? value : Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return Parent == null ? LocalRotation : Parent.rotation * LocalRotation; }
			set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
		}
		public Vector3 eulerAngles
		{
			get { return Parent == null ? localEulerAngles : rotation.eulerAngles; }
			set
			{
				if (Parent == null) localEulerAngles = value;
				else rotation = Quaternion.Euler(value);
			}
		}
		public Vector3 lossyScale
		{
			get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); }
		}
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + LocalRotation * Vector3.Scale(localScale, point);
			return Parent == null ? p : Parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (Parent != null) point = Parent.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(LocalRotation) * (point - localPosition);
			return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
		}
		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = LocalRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
		public int childCount { get { return Children.Count; } }
		public Transform GetChild(int index)
		{
			while (gameObject.Blank && index >= Children.Count)
				new GameObject(name + "/" + Children.Count, true).transform.Attach(this, -1);
			// An index past the last child of a non-blank object throws
			// ArgumentOutOfRangeException from the list. Unity throws its own out-of-bounds
			// exception instead.
			return Children[index];
		}
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.Children)
					if (child.name == part) { next = child; break; }
				if (next == null && current.gameObject.Blank)
				{
					next = new GameObject(part, true).transform;
					next.Attach(current, -1);
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}
		public void SetSiblingIndex(int index)
		{
			if (Parent == null) return;
			Parent.Children.Remove(this);
			Parent.Children.Insert(Mathf.Clamp(index, 0, Parent.Children.Count), this);
		}
		public IEnumerator GetEnumerator()
		{
			return Children.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Rect rect
		{
			// The size is sizeDelta alone, with anchors and the parent's size ignored. Unity adds
			// the parent's size times (anchorMax - anchorMin), so the two agree only when the
			// anchors meet.
			get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
