using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through host/ as a new process would, and plays it by host/'s commands.</summary>
static class Play
{
	public static StringWriter Output;
	static (FieldInfo field, object first)[] sFirst;

	/// <summary>
	/// The game's and the engine stand-in's statics back to their first values (arrays copied,
	/// other objects made anew), then host/'s start.
	/// </summary>
	public static void Start(bool keepSaves = false)
	{
		sFirst ??= typeof(CarShop).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
			.Where(t => !t.Name.StartsWith("<") && !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();
		foreach (var (field, first) in sFirst)
			field.SetValue(null, first is Array array ? array.Clone()
				: first == null || first is string || first.GetType().IsValueType ? first
				: Activator.CreateInstance(first.GetType(), true));
		if (!keepSaves) PlayerPrefs.DeleteAll();
		Console.SetOut(Output = new StringWriter());
		Host.Start();
	}

	/// <summary>Starts the game and a run with the first car, up to the play scene's first frame.</summary>
	public static void StartRun()
	{
		Start();
		Do("frames 1", "click PlayBuy", "frames 100");
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Host.Do(command);
	}

	public static string Show()
	{
		int from = Output.GetStringBuilder().Length;
		Host.Do("show");
		return Output.ToString().Substring(from);
	}
}
