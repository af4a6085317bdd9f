/*
 * One component of a kind that lives outside the scenes: the agent. CheckAgent puts a bare one on
 * the ServiceContainer; CheckUIAgent makes it from its UI prefab in Resources. For an abstract
 * class the agent is its concrete subclass (the game's linker class).
 */
using UnityEngine;

namespace OBTAVEL
{
	public abstract class AgentObject<T> : MonoBehaviour where T : AgentObject<T>
	{
		protected static T agent { get; set; }
		static bool bare_agent;

		protected virtual void Awake()
		{
			if (!agent) {
				agent = (T)this;
				bare_agent = false;
			}
		}

		protected static void CheckAgent()
		{
			if (agent)
				return;
			var type = AwakeStatic.FindConcrete(typeof(T));
			if (type == null) {
				Debug.LogError("AgentObject: no class to create for " + typeof(T).Name);
				return;
			}
			agent = (T)ServiceContainer.gameObject.AddComponent(type);
			bare_agent = true;
		}

		protected static bool CheckUIAgent(string prefab_path, bool add_beginning = true)
		{
			if (agent)
				return !bare_agent;
			GameObject prefab = Resources.Load<GameObject>(prefab_path);
			if (!prefab)
				return false;
			GameObject go = ServiceContainer.InstantiateUI(prefab, add_beginning);
			if (!agent)
				agent = go.GetComponentInChildren<T>(true);
			bare_agent = false;
			return agent;
		}
	}
}
