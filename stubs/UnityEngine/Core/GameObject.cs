// Stand-in for UnityEngine: GameObject, Component, Behaviour and MonoBehaviour (engine object model).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool m_Active = true, asset;
		[NonSerialized] internal SceneData sceneData;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(0, name, typeof(Transform), null) { }
		public GameObject(string name, params Type[] components) : this(0, name, components != null && components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), components) { }
		internal GameObject(int _, string name, Type transformType, Type[] components)
		{
			this.name = name;
			asset = Runtime.buildingAsset > 0;
			sceneData = asset ? null : Runtime.TargetScene;
			Runtime.objects.Add(this);
			var t = (Transform)Runtime.Create(transformType, this);
			comps.Add(t);
			Runtime.comps.Add(t);
			if (components != null) foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
		}

		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => Runtime.SetActive(this, value);
		/// <summary>
		/// Any string is stored as the tag, with null turned into "Untagged"; Unity rejects tags
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		/// <summary>
		/// Any integer is kept as the layer here; Unity accepts only layers 0 to 31 and reports an
		/// error for others.
		/// </summary>
		public int layer { get; set; }
		public Scene scene => new Scene(transform.root.gameObject.sceneData);
		/// <summary>
		/// An undefined tag simply compares unequal here; Unity also logs an error when asked to
		/// compare against a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) => m_Tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Runtime.AddComponent(this, componentType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) => comps.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Runtime.InChildren(this, type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Runtime.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Runtime.InChildren(this, type, includeInactive).ToArray();
		public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => Runtime.InParents(this, typeof(T), includeInactive).Cast<T>().ToArray();

		public void SendMessage(string methodName) => Runtime.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, object value) => Runtime.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Runtime.SendMessage(this, methodName, value, true, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => Runtime.SendMessage(this, methodName, null, false, options, false);
		public void BroadcastMessage(string methodName) => Runtime.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string methodName, object parameter) => Runtime.SendMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Runtime.SendMessage(this, methodName, parameter, true, options, true);

		public static GameObject Find(string name) => Runtime.Find(name);
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// A tag that is not defined just matches nothing here, giving an empty array; Unity throws
		/// a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.objects.Where(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool awoken, enableCalled, started;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { if (m_Enabled != value) { m_Enabled = value; Runtime.EnabledChanged(this); } } }
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Runtime.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			return Runtime.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutines(this, c => c.root == routine);
		public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => Runtime.StopCoroutines(this, c => true);
		public void Invoke(string methodName, float time) => Runtime.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Runtime.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Runtime.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => Runtime.invokes.Any(i => i.owner == this);
		public bool IsInvoking(string methodName) => Runtime.invokes.Any(i => i.owner == this && i.method == methodName);
		public static void print(object message) => Debug.Log(message);
	}
}
