using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// All engine state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine with no log and no debug text, and keeps its settings in a folder of its own.
public abstract class TestBase : IDisposable
{
	static readonly string resourcesRoot = Resources.Root;

	// A folder for this test's files, removed afterwards.
	protected readonly string Temp = Path.Combine(Path.GetTempPath(), "taxitest-" + Guid.NewGuid().ToString("N"));

	protected TestBase()
	{
		Engine.Reset();
		Resources.Root = resourcesRoot;
		PlayerPrefs.Folder = Path.Combine(Temp, "prefs");
		Debug.Lines.Clear();
		ScreenDebugInfo.Lines.Clear();
		WorldDebugInfo.Lines.Clear();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Resources.Root = resourcesRoot;
		if (Directory.Exists(Temp)) Directory.Delete(Temp, true);
	}

	// A Game object without services; tests add the ones they need, as SimTaxi12 adds its own.
	protected static TestGame Boot() => new GameObject("Game").AddComponent<TestGame>();

	// A new object at the position, under parent if given.
	protected static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	protected static void Near(float expected, float actual, float tolerance = 1e-4f) =>
		Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-4f) =>
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);
}

// The Game base with a public way to add services.
public class TestGame : Game
{
	public T Add<T>() where T : GameService => AddService<T>();
}

// Records what a notification delivers until disposed.
public sealed class Heard<T> : IDisposable
{
	public readonly List<T> Values = new List<T>();
	readonly string name;
	readonly Callback<T> handler;

	public Heard(string name)
	{
		this.name = name;
		handler = Values.Add;
		Notifications<T>.AddListener(name, handler);
	}

	public void Dispose() => Notifications<T>.RemoveListener(name, handler);
}
