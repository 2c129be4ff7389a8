// The scene table: every static class in namespace GameHost.Scenes with a static Build() is the
// builder of the scene of its class name (e.g. Scenes/MainMenu.cs builds "MainMenu").
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class SceneTable
	{
		public static void RegisterAll()
		{
			foreach (Type t in typeof(SceneTable).Assembly.GetTypes())
			{
				if (t.Namespace != "GameHost.Scenes" || !t.IsAbstract || !t.IsSealed) continue;
				MethodInfo build = t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
				if (build != null) PlayerLoop.RegisterScene(t.Name, (Action)Delegate.CreateDelegate(typeof(Action), build));
			}
		}
	}
}
