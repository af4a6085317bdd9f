// Stand-in for UnityEngine: the engine's inner workings (message dispatch, activation, coroutines, invokes, destroy, clone, serialization).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		public int handle, buildIndex;
		public string name;
		public bool loaded = true;
	}

	internal sealed class InvokeEntry
	{
		public MonoBehaviour owner;
		public string method;
		public float time, repeat;
	}

	internal static class Runtime
	{
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<GameObject> pending = new List<GameObject>();
		internal static int buildingAsset, suspend, sceneHandles;
		internal static SceneData activeScene = new SceneData { name = "", buildIndex = -1 }, loadingScene, ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1 };
		internal static List<SceneData> scenes = new List<SceneData>();
		internal static SceneData TargetScene => loadingScene ?? activeScene;

		internal static void Clear()
		{
			foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.m_Parent == null) DestroyNow(g);
			objects.Clear(); comps.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pending.Clear();
			buildingAsset = suspend = 0; loadingScene = null; scenes.Clear();
			activeScene = new SceneData { name = "", buildIndex = -1 };
		}

		// ---- messages
		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, bool withArg)
		{
			if (methodCache.TryGetValue((t, name, withArg), out var found)) return found;
			for (var k = t; k != null && k != typeof(object) && found == null; k = k.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (var m in k.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition)
					{
						int n = m.GetParameters().Length;
						if (n == 0) zero = zero ?? m; else if (n == 1) one = one ?? m;
					}
				found = withArg ? one ?? zero : zero;
			}
			return methodCache[(t, name, withArg)] = found;
		}
		internal static object Call(object target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError($"Failed to call function {m.Name} of class {m.DeclaringType.Name}: {e.Message}"); }
			return null;
		}
		internal static bool Send(object target, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(target.GetType(), name, hasArg);
			if (m == null) return false;
			if (Call(target, m, arg) is IEnumerator e && target is MonoBehaviour mb && !mb.destroyed) StartCoroutine(mb, e, null);
			return true;
		}
		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			bool any = false;
			var targets = broadcast ? InChildren(go, typeof(MonoBehaviour), false).ToArray() : go.comps.OfType<MonoBehaviour>().ToArray();
			foreach (var c in targets) if (!c.destroyed && Send(c, name, value, hasArg)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
		}
		internal static void Broadcast(string name, object arg = null, bool hasArg = false)
		{
			foreach (var c in comps.ToArray()) if (c.enableCalled && !c.destroyed && c.m_GameObject.activeInHierarchy) Send(c, name, arg, hasArg);
		}
		internal static void CallAll(string name)
		{
			foreach (var c in comps.ToArray())
				if (c.started && c.enableCalled && !c.destroyed && IsEnabled(c) && c.m_GameObject.activeInHierarchy)
				{
					var m = FindMethod(c.GetType(), name, false);
					if (m != null) Call(c, m, null);
				}
		}
		internal static void StartPending()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var c in comps.ToArray())
					if (!c.started && c.enableCalled && !c.destroyed && IsEnabled(c) && c.m_GameObject.activeInHierarchy) { c.started = any = true; Send(c, "Start"); }
			}
		}

		// ---- activation
		static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabled;
		internal static void SetActive(GameObject go, bool v)
		{
			if (go.m_Active == v) return;
			bool was = go.activeInHierarchy;
			go.m_Active = v;
			if (was != go.activeInHierarchy) { if (v) Activate(go); else Deactivate(go); }
		}
		internal static void Activate(GameObject go)
		{
			if (suspend > 0) { pending.Add(go); return; }
			if (!go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray()) AwakeEnable(c);
			foreach (var t in go.transform.m_Children.ToArray()) if (t.m_GameObject.m_Active) Activate(t.m_GameObject);
		}
		static void AwakeEnable(Component c)
		{
			var go = c.m_GameObject;
			if (c.destroyed || !go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); if (c.destroyed || !go.activeInHierarchy) return; }
			if (!c.enableCalled && IsEnabled(c)) { c.enableCalled = true; Send(c, "OnEnable"); }
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.comps.ToArray()) Disable(c);
			foreach (var t in go.transform.m_Children.ToArray()) if (t.m_GameObject.m_Active) Deactivate(t.m_GameObject);
		}
		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
			if (c.enableCalled) { c.enableCalled = false; Send(c, "OnDisable"); }
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_GameObject == null || !b.awoken || !b.m_GameObject.activeInHierarchy) return;
			if (b.enabled) AwakeEnable(b);
			else if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
		}
		internal static void Suspend() => suspend++;
		internal static void Resume()
		{
			if (--suspend > 0) return;
			while (pending.Count > 0) { var l = pending.ToArray(); pending.Clear(); foreach (var g in l) if (!g.destroyed) Activate(g); }
		}

		// ---- components and hierarchy
		internal static object Create(Type t, GameObject go)
		{
			var o = RuntimeHelpers.GetUninitializedObject(t);
			if (o is Component c) c.m_GameObject = go;
			try { t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(o, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return o;
		}
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			var c = (Component)Create(type, go);
			InitSerialized(c, 0);
			go.comps.Add(c);
			comps.Add(c);
			if (go.activeInHierarchy) { if (suspend > 0) pending.Add(go); else AwakeEnable(c); }
			return c;
		}
		static Transform ReplaceTransform(GameObject go, Type type)
		{
			var old = go.transform;
			if (type.IsInstanceOfType(old)) return old;
			var t = (Transform)Create(type, go);
			t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
			t.m_Children = old.m_Children;
			foreach (var ch in t.m_Children) ch.m_Parent = t;
			go.comps[0] = t;
			int i = comps.IndexOf(old);
			if (i >= 0) comps[i] = t; else comps.Add(t);
			old.destroyed = true;
			return t;
		}
		static void SetScene(GameObject go, SceneData sd)
		{
			go.sceneData = sd;
			foreach (var c in go.transform.m_Children) SetScene(c.m_GameObject, sd);
		}
		internal static void SetParent(Transform t, Transform p, bool worldStays)
		{
			if (p == t.m_Parent) return;
			if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot set the parent of a Transform to one of its children."); return; }
			var go = t.m_GameObject;
			bool was = go.activeInHierarchy;
			Vector3 wp = t.position, ws = t.lossyScale;
			Quaternion wr = t.rotation;
			t.m_Parent?.m_Children.Remove(t);
			t.m_Parent = p;
			if (p != null) { p.m_Children.Add(t); SetScene(go, p.m_GameObject.sceneData); go.asset = p.m_GameObject.asset; }
			if (worldStays)
			{
				t.position = wp; t.rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				t.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
			}
			bool now = go.activeInHierarchy;
			if (was != now) { if (now) Activate(go); else Deactivate(go); }
		}
		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (go == null) return;
			if (go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			SetScene(go, ddol);
		}
		static bool ActiveChain(GameObject g) { for (var t = g.transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false; return true; }
		internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveChain(go)) yield break;
			foreach (var c in go.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (var t in go.transform.m_Children.ToArray())
				if (includeInactive || t.m_GameObject.m_Active)
					foreach (var c in InChildren(t.m_GameObject, type, includeInactive)) yield return c;
		}
		internal static IEnumerable<Component> InParents(GameObject go, Type type, bool includeInactive)
		{
			for (var t = go.transform; t != null; t = t.m_Parent)
				if (includeInactive || ActiveChain(t.m_GameObject))
					foreach (var c in t.m_GameObject.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
		}
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(g => g.activeInHierarchy).ToArray();
			return comps.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy).ToArray();
		}
		internal static GameObject Find(string path)
		{
			var parts = path.Split('/');
			bool rooted = path.StartsWith("/");
			if (rooted) parts = parts.Skip(1).ToArray();
			foreach (var g in objects)
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				var t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--) { t = t.m_Parent; if (t == null || t.name != parts[i]) break; }
				if (i < 0 && (!rooted || t.m_Parent == null)) return g;
			}
			return null;
		}

		// ---- destroy
		internal static void QueueDestroy(Object o, float t) => destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		internal static void ProcessDestroyQueue()
		{
			for (int guard = 0; guard < 8; guard++)
			{
				var due = destroyQueue.Where(p => p.Value <= Time.time).ToArray();
				if (due.Length == 0) return;
				destroyQueue.RemoveAll(p => p.Value <= Time.time);
				foreach (var p in due) DestroyNow(p.Key);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			switch (o)
			{
				case GameObject g:
					if (g.activeInHierarchy) Deactivate(g);
					var all = new List<GameObject>();
					Collect(g, all);
					foreach (var x in all)
						foreach (var c in x.comps.ToArray())
						{
							if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
							if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
						}
					g.transform.m_Parent?.m_Children.Remove(g.transform);
					foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
					objects.RemoveAll(x => x.destroyed);
					comps.RemoveAll(x => x.destroyed);
					invokes.RemoveAll(i => i.owner.destroyed);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					Disable(c);
					if (c.awoken) Send(c, "OnDestroy");
					c.destroyed = true;
					c.m_GameObject.comps.Remove(c);
					comps.Remove(c);
					invokes.RemoveAll(i => i.owner == c);
					break;
				default:
					if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
					o.destroyed = true;
					break;
			}
		}
		static void Collect(GameObject g, List<GameObject> all) { all.Add(g); foreach (var t in g.transform.m_Children) Collect(t.m_GameObject, all); }

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) throw new NullReferenceException("routine is null");
			if (!mb.m_GameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!"); return null; }
			var c = new Coroutine { owner = mb, root = e, methodName = name };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
				var y = top.Current;
				if (y is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.waitUntil = Time.time + w.m_Seconds;
				return;
			}
		}
		internal const int PhaseUpdate = 0, PhaseFixed = 1, PhaseEnd = 2;
		internal static void ResumeCoroutines(int phase)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.m_GameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, phase)) { c.wait = null; Step(c); }
			}
			coroutines.RemoveAll(c => c.done);
		}
		static bool Ready(Coroutine c, int phase)
		{
			if (c.wait is WaitForEndOfFrame) return phase == PhaseEnd;
			if (c.wait is WaitForFixedUpdate) return phase == PhaseFixed;
			if (phase != PhaseUpdate || Time.frameCount <= c.waitFrame) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.waitUntil;
				case Coroutine o: return o.done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines) if (c.owner == (object)mb && !c.done && match(c)) c.done = true;
		}

		// ---- invokes
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) => invokes.Add(new InvokeEntry { owner = mb, method = name, time = Time.time + time, repeat = repeat });
		internal static void ProcessInvokes()
		{
			foreach (var e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || Time.time < e.time || !e.owner.m_GameObject.activeInHierarchy) continue;
				if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
				var m = FindMethod(e.owner.GetType(), e.method, false);
				if (m == null) Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.method} couldn't be called.");
				else Call(e.owner, m, null);
			}
		}

		// ---- serialization and cloning
		static bool IsStandIn(Assembly a) { var n = a.GetName().Name; return n == "UnityEngine" || n == "DOTween" || n == "Spine" || n == "Plugins"; }
		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		internal static FieldInfo[] Fields(Type t, bool unityOnly)
		{
			if (fieldCache.TryGetValue((t, unityOnly), out var r)) return r;
			var l = new List<FieldInfo>();
			for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(All))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || !unityOnly && IsStandIn(k.Assembly)))
						l.Add(f);
			return fieldCache[(t, unityOnly)] = l.ToArray();
		}
		internal static bool IsSerializableClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
			&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		internal static void InitSerialized(object o, int depth)
		{
			// Nested serializable classes are created only down to eight levels here (depth 0 to
			// 7). Unity's serializer goes down to a depth of ten.
			if (depth > 7) return;
			foreach (var f in Fields(o.GetType(), true))
			{
				if (f.GetValue(o) != null) continue;
				var t = f.FieldType;
				if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsSerializableClass(t)) { var v = Create(t, null); InitSerialized(v, depth + 1); f.SetValue(o, v); }
			}
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case string _: return v;
				case Object u: return map.TryGetValue(u, out var m) ? m : u;
				case Array a when a.Rank == 1:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return arr;
				case IList l when IsList(v.GetType()):
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) list.Add(CopyValue(x, map, depth));
					return list;
			}
			if (depth < 8 && IsSerializableClass(v.GetType())) { var r = Create(v.GetType(), null); CopyFields(v, r, map, depth + 1, true); return r; }
			// A value of a type Unity does not serialize, such as a dictionary, is shared by
			// reference with the original in this stub. In a Unity clone such a field keeps
			// whatever the clone's own constructor and field initializers gave it.
			return v;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool unityOnly)
		{
			foreach (var f in Fields(src.GetType(), unityOnly)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				var copy = (Object)Create(original.GetType(), null);
				CopyFields(original, copy, map, 0, false);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			suspend++;
			GameObject root;
			try
			{
				root = CloneGo(srcGo, map);
				foreach (var p in map.ToArray()) if (p.Key is Component) CopyFields(p.Key, p.Value, map, 0, false);
				root.name = srcGo.name + "(Clone)";
				var rt = root.transform;
				if (parent != null)
				{
					rt.m_Parent = parent;
					parent.m_Children.Add(rt);
					SetScene(root, parent.m_GameObject.sceneData);
					root.asset = parent.m_GameObject.asset;
					if (worldStays) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
				}
				else if (srcGo.transform.m_Parent != null) { rt.m_LocalPosition = srcGo.transform.position; rt.m_LocalRotation = srcGo.transform.rotation; }
				if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
				pending.Add(root);
			}
			finally { Resume(); }
			return (Object)map[original];
		}
		static GameObject CloneGo(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(0, src.name, src.transform.GetType(), null) { m_Active = src.m_Active, tag = src.tag, layer = src.layer };
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (var c in src.comps.Skip(1))
			{
				if (c.destroyed) continue;
				var n = (Component)Create(c.GetType(), g);
				g.comps.Add(n);
				comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.m_Children)
			{
				var cg = CloneGo(ch.m_GameObject, map);
				cg.transform.m_Parent = g.transform;
				g.transform.m_Children.Add(cg.transform);
			}
			return g;
		}
	}
}
