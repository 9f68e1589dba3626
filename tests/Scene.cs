using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: every test starts from an empty engine and builds its objects under one inactive
/// root, as a scene file holds them, then loads it (activates the root: Awake and OnEnable run).
/// </summary>
public abstract class SceneTest
{
	protected readonly GameObject root;

	protected SceneTest()
	{
		Host.Reset();
		root = new GameObject("Scene");
		root.SetActive(false);
	}

	/// <summary>A new object in the scene, with the given components.</summary>
	protected GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(root.transform);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	protected T Make<T>(string name = null) where T : Component => Make(name ?? typeof(T).Name, typeof(T)).GetComponent<T>();

	/// <summary>Loads the scene: Awake and OnEnable, then the first frame runs Start.</summary>
	protected void Load()
	{
		root.SetActive(true);
		Host.Step(1f / 60);
	}

	protected static void Run(float seconds) => Host.Run(seconds);
}
