// Stand-in for the Unity engine: the frame loop and the calls a host needs that Unity has no API for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does around the scripts, for a host (the example, a test) to drive:
	/// <see cref="Step"/> advances one frame, <see cref="Run"/> several, <see cref="Reset"/> empties the scene
	/// and every global state (plugins clear theirs on <see cref="Resetting"/>), <see cref="SetScreen"/>
	/// sets the screen size. Physics and rendering are not simulated: the host delivers what they would
	/// report with SendMessage (OnTriggerEnter2D, OnBecameVisible, ...).
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object target, double due)> pendingDestroys = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const double Epsilon = 1e-4;

		/// <summary>Raised by Reset, for the plugins' own global state.</summary>
		public static event Action Resetting;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float repeat;
		}

		/// <summary>Advances one frame: Start, FixedUpdate, Update, delayed calls, coroutines, LateUpdate, destruction.</summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.timeAsDouble += Time.deltaTime;
			foreach (MonoBehaviour mb in Running(false))
			{
				if (!mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			Broadcast("FixedUpdate");
			Broadcast("Update");
			RunInvokes();
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Time.frameCount >= c.wakeFrame && Time.timeAsDouble >= c.wakeTime - Epsilon && (c.waitFor == null || c.waitFor.done))
				{
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			foreach (var pending in pendingDestroys.ToArray())
			{
				if (pending.due <= Time.timeAsDouble + Epsilon)
				{
					pendingDestroys.Remove(pending);
					DestroyNow(pending.target);
				}
			}
		}

		/// <summary>Runs the given seconds of frames at the given rate.</summary>
		public static void Run(float seconds, int framesPerSecond = 60)
		{
			int frames = (int)Math.Round(seconds * framesPerSecond);
			for (int i = 0; i < frames; i++)
			{
				Step(1f / framesPerSecond);
			}
		}

		/// <summary>Empties the scene and sets time, preferences, screen and the plugins back to their start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			Time.frameCount = 0;
			Time.timeAsDouble = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1f;
			PlayerPrefs.DeleteAll();
			Random.InitState(Environment.TickCount);
			Application.runInBackground = false;
			SetScreen(1920, 1080);
			Screen.fullScreen = false;
			UnityEngine.EventSystems.EventSystem.current = null;
			UnityEngine.SceneManagement.SceneManager.activeScene = "";
			Social.Active = null;
			Resetting?.Invoke();
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		static List<MonoBehaviour> Running(bool startedOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb && mb.enabledFlag && (mb.started || !startedOnly))
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Running(true))
			{
				if (!mb.destroyed && mb.isActiveAndEnabled)
				{
					Call(mb, message);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
				}
				else if (Time.timeAsDouble >= i.due - Epsilon && invokes.Contains(i))
				{
					if (i.repeat > 0)
					{
						i.due += i.repeat;
					}
					else
					{
						invokes.Remove(i);
					}
					Call(i.owner, i.method);
				}
			}
		}

		/// <summary>Runs a coroutine to its next yield and notes when it wants to go on.</summary>
		internal static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					c.done = c.stack.Count == 0;
					continue;
				}
				c.waitFor = null;
				c.wakeFrame = Time.frameCount + 1;
				c.wakeTime = 0;
				switch (top.Current)
				{
					case WaitForSeconds wait:
						c.wakeTime = Time.timeAsDouble + wait.seconds;
						return;
					case Coroutine other:
						c.waitFor = other;
						return;
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					default:
						return;
				}
			}
		}

		/// <summary>Calls a message on a script by name, private and inherited methods too; one that returns IEnumerator starts as a coroutine and a thrown exception is logged, as Unity does.</summary>
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo method = FindMethod(mb.GetType(), name, args.Length);
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(mb, args);
				if (method.ReturnType == typeof(IEnumerator))
				{
					mb.StartCoroutine((IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsAbstract)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			methods[(type, name, parameters)] = found;
			return found;
		}

		/// <summary>First activation: Awake, then OnEnable when enabled.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledFlag && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				Call(mb, "OnEnable");
			}
		}

		/// <summary>Applies a change to an object's activity or parent and sends the messages it causes below it.</summary>
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			bool[] before = tree.ConvertAll(go => go.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				if (before[i] == go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed || go.activeInHierarchy != !before[i])
					{
						continue;
					}
					if (before[i])
					{
						if (mb.enabledFlag && mb.awoken)
						{
							Call(mb, "OnDisable");
						}
						mb.StopAllCoroutines();
					}
					else
					{
						Wake(mb);
					}
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				Collect(child.gameObject, into);
			}
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			if (target)
			{
				pendingDestroys.Add((target, Time.timeAsDouble + delay));
			}
		}

		static void DestroyNow(Object target)
		{
			if (!target)
			{
				return;
			}
			if (target is GameObject go)
			{
				go.transform.parent?.children.Remove(go.transform);
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject node in tree)
				{
					bool active = node.activeInHierarchy;
					foreach (Component c in node.components.ToArray())
					{
						DestroyComponent(c, active);
					}
					node.destroyed = true;
					objects.Remove(node);
				}
			}
			else if (target is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (active && mb.enabledFlag)
				{
					Call(mb, "OnDisable");
				}
				mb.StopAllCoroutines();
				Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>
		/// Instantiate: copies the object with its children and components. Scripts get their public and
		/// [SerializeField] fields, engine components their whole state; references into the copied tree
		/// point at the copy.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			copy.SetActive(source.activeSelf);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""));
			if (source.transform is RectTransform)
			{
				copy.AddComponent<RectTransform>();
			}
			copy.activeFlag = false;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component added = (Component)Activator.CreateInstance(c.GetType());
					copy.Attach(added);
					map[c] = added;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
				childCopy.activeFlag = child.gameObject.activeSelf;
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
			{
				((Behaviour)to).enabledFlag = b.enabledFlag;
			}
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Host).Assembly;
					if (!serialized || f.IsInitOnly)
					{
						continue;
					}
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
					{
						value = mapped;
					}
					f.SetValue(to, value);
				}
			}
		}
	}
}
