/*
 * Static initialisers of the framework and the game. A public static method marked [AwakeStatic]
 * runs once at the start: [AwakeStatic(true)] before the first scene loads, the others after it.
 * Each such method calls AwakeStatic.Done(typeof(its class)) first, so a class that has run is not
 * run again. The engine calls the two runners below through [RuntimeInitializeOnLoadMethod].
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace OBTAVEL
{
	[AttributeUsage(AttributeTargets.Method)]
	public class AwakeStaticAttribute : Attribute
	{
		public readonly bool before_scene_load;

		public AwakeStaticAttribute(bool before_scene_load = false)
		{
			this.before_scene_load = before_scene_load;
		}
	}

	public static class AwakeStatic
	{
		static readonly HashSet<Type> done = new HashSet<Type>();

		public static void Done(Type type)
		{
			done.Add(type);
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void BeforeSceneLoad()
		{
			done.Clear();
			Run(true);
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		static void AfterSceneLoad()
		{
			Run(false);
		}

		static void Run(bool before_scene_load)
		{
			foreach (Type type in GameTypes()) {
				foreach (MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					var attr = method.GetCustomAttribute<AwakeStaticAttribute>();
					if (attr == null || attr.before_scene_load != before_scene_load || done.Contains(type))
						continue;
					try {
						method.Invoke(null, null);
					}
					catch (TargetInvocationException ex) {
						Utils.LogException(ex.InnerException, "AwakeStatic: " + type.Name + "." + method.Name);
					}
				}
			}
		}

		// The types of this assembly and of every assembly built on it: the asset bundles and the game.
		internal static IEnumerable<Type> GameTypes()
		{
			try {
				Assembly.Load("Assembly-CSharp");
			}
			catch (Exception) {
			}
			Assembly own = typeof(AwakeStatic).Assembly;
			var seen = new HashSet<string>();
			var stack = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			var types = new List<Type>();
			while (stack.Count > 0) {
				Assembly assembly = stack.Pop();
				if (assembly.IsDynamic || !seen.Add(assembly.FullName))
					continue;
				AssemblyName[] references = assembly.GetReferencedAssemblies();
				if (assembly != own && Array.Find(references, r => r.Name == own.GetName().Name) == null)
					continue;
				foreach (AssemblyName reference in references) {
					try {
						stack.Push(Assembly.Load(reference));
					}
					catch (Exception) {
					}
				}
				try {
					types.AddRange(assembly.GetTypes());
				}
				catch (ReflectionTypeLoadException ex) {
					types.AddRange(Array.FindAll(ex.Types, t => t != null));
				}
			}
			return types;
		}

		// A class that can be created for an abstract class or an interface, e.g. its linker in the game.
		internal static Type FindConcrete(Type base_type)
		{
			if (!base_type.IsAbstract && !base_type.IsInterface)
				return base_type;
			foreach (Type type in GameTypes())
				if (!type.IsAbstract && !type.IsInterface && base_type.IsAssignableFrom(type) && !type.ContainsGenericParameters)
					return type;
			return null;
		}
	}
}
