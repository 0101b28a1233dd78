// Stand-in for the Unity engine's player loop: scenes, the scripts' messages, coroutines, delayed
// Destroy and a plain 2D physics step (velocity, gravity, wheel motors, trigger contacts, no
// collision response). host/ registers the scenes and runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
	public const float FrameTime = 0.02f;

	/// <summary>Every object of the loaded scenes, in the order they were made.</summary>
	public static List<GameObject> sObjects = new List<GameObject>();
	public static Dictionary<string, System.Action> sBuilders = new Dictionary<string, System.Action>();
	/// <summary>The names of the clips started since the host last read them.</summary>
	public static List<string> sPlayed = new List<string>();
	public static string sScene;
	internal static string sPendingScene;
	internal static bool sBuilding;
	static long sFrame;
	static List<(Object obj, long frame)> sDestroys = new List<(Object, long)>();
	static List<Routine> sRoutines = new List<Routine>();
	static HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();

	internal static T[] Live<T>() =>
		sObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();

	/// <summary>Destroys the scene's objects but those kept by DontDestroyOnLoad, then builds and wakes the named one.</summary>
	public static void LoadScene(string name)
	{
		foreach (GameObject o in sObjects.Where(o => o.transform.parent == null && !o.mKeep).ToArray()) Remove(o);
		sScene = name;
		sBuilding = true;
		sBuilders[name]();
		sBuilding = false;
		foreach (GameObject o in sObjects.Where(o => o.transform.parent == null).ToArray()) Activate(o);
	}

	public static void Frame()
	{
		sFrame++;
		StartScripts();
		Send("FixedUpdate");
		Physics();
		Send("Update");
		foreach (Routine routine in sRoutines.ToArray())
		{
			if (routine.mOwner.gameObject.mDestroyed) sRoutines.Remove(routine);
			else if (routine.mWake <= sFrame && routine.mOwner.gameObject.activeInHierarchy) Step(routine);
		}
		Send("LateUpdate");
		foreach (var due in sDestroys.Where(d => d.frame <= sFrame).ToArray())
		{
			sDestroys.Remove(due);
			if (due.obj is GameObject o) Remove(o);
			else if (due.obj is Component c) c.gameObject.mComponents.Remove(c);
		}
		if (sPendingScene != null)
		{
			string name = sPendingScene;
			sPendingScene = null;
			LoadScene(name);
		}
	}

	/// <summary>Start for the active scripts that have not started, as before a frame's input and updates.</summary>
	public static void StartScripts() => Send(null);

	/// <summary>Awake, then OnEnable, for the scripts of an object first active in the hierarchy, and its children's.</summary>
	internal static void Activate(GameObject o)
	{
		if (!o.activeInHierarchy) return;
		foreach (MonoBehaviour b in o.mComponents.OfType<MonoBehaviour>().ToArray())
		{
			if (b.mAwoken) continue;
			b.mAwoken = true;
			Call(b, "Awake");
			Call(b, "OnEnable");
		}
		foreach (Transform child in o.transform.mChildren.ToArray()) Activate(child.gameObject);
	}

	internal static GameObject Copy(GameObject original, Transform parent)
	{
		GameObject copy = new GameObject(original.name) { tag = original.tag, mActive = original.mActive };
		copy.transform.SetParent(parent);
		copy.transform.localPosition = original.transform.localPosition;
		copy.transform.localRotation = original.transform.localRotation;
		foreach (Component c in original.mComponents.Skip(1))
		{
			Component component = c.CopyTo(copy);
			if (component is MonoBehaviour b) b.mAwoken = b.mStarted = false;
			copy.mComponents.Add(component);
		}
		foreach (Transform child in original.transform.mChildren) Copy(child.gameObject, copy.transform);
		return copy;
	}

	internal static void Destroy(Object obj, float t) => sDestroys.Add((obj, sFrame + (long)System.Math.Round(t / FrameTime)));

	static void Remove(GameObject o)
	{
		foreach (Transform child in o.transform.mChildren.ToArray()) Remove(child.gameObject);
		o.transform.parent?.mChildren.Remove(o.transform);
		o.mDestroyed = true;
		sObjects.Remove(o);
	}

	class Routine
	{
		public MonoBehaviour mOwner;
		public IEnumerator mSteps;
		public long mWake;
	}

	internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
	{
		Routine routine = new Routine { mOwner = owner, mSteps = steps };
		sRoutines.Add(routine);
		Step(routine);
	}

	/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its time.</summary>
	static void Step(Routine routine)
	{
		if (!routine.mSteps.MoveNext()) { sRoutines.Remove(routine); return; }
		routine.mWake = sFrame + (routine.mSteps.Current is WaitForSeconds wait
			? (long)System.Math.Ceiling(wait.mSeconds / FrameTime - 0.001) : 1);
	}

	/// <summary>Starts the scripts that have not started, then sends the message to the active ones.</summary>
	static void Send(string message)
	{
		foreach (GameObject o in sObjects.ToArray())
			foreach (MonoBehaviour b in o.mComponents.OfType<MonoBehaviour>().ToArray())
			{
				if (o.mDestroyed || !o.activeInHierarchy || !b.mAwoken) continue;
				if (!b.mStarted) { b.mStarted = true; Call(b, "Start"); }
				if (message != null) Call(b, message);
			}
	}

	static void Call(MonoBehaviour b, string message, params object[] args) =>
		b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

	/// <summary>
	/// Moves each body by its velocity: one with wheel joints rolls at its motor's speed on the
	/// wheel (its child's circle), others fall by gravity. Then trigger contacts that begin.
	/// </summary>
	static void Physics()
	{
		foreach (Rigidbody2D body in Live<Rigidbody2D>())
		{
			WheelJoint2D[] joints = body.gameObject.GetComponents<WheelJoint2D>();
			if (joints.Length > 0)
			{
				float radius = body.transform.mChildren.Select(c => c.gameObject.GetComponent<CircleCollider2D>()).First(c => c != null).radius;
				body.velocity.x = -joints[0].motor.motorSpeed * Mathf.PI / 180 * radius;
			}
			else
			{
				body.velocity.y -= 9.81f * body.gravityScale * FrameTime;
			}
			body.transform.position += (Vector3)body.velocity * FrameTime;
		}

		Collider2D[] colliders = Live<Collider2D>();
		var touching = new HashSet<(Collider2D, Collider2D)>();
		for (int i = 0; i < colliders.Length; i++)
			for (int j = i + 1; j < colliders.Length; j++)
			{
				Collider2D a = colliders[i], b = colliders[j];
				Vector3 gap = a.transform.position - b.transform.position;
				if (!(a.isTrigger || b.isTrigger) || System.Math.Abs(gap.x) >= a.HalfSize.x + b.HalfSize.x
					|| System.Math.Abs(gap.y) >= a.HalfSize.y + b.HalfSize.y) continue;
				touching.Add((a, b));
				if (sTouching.Contains((a, b))) continue;
				foreach (MonoBehaviour script in a.gameObject.GetComponents<MonoBehaviour>()) Call(script, "OnTriggerEnter2D", b);
				foreach (MonoBehaviour script in b.gameObject.GetComponents<MonoBehaviour>()) Call(script, "OnTriggerEnter2D", a);
			}
		sTouching = touching;
	}
}
