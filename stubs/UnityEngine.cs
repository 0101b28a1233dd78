// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, kept
// plain. Engine.cs runs them as the engine would; it is not the engine.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public class SerializeField : System.Attribute { }

public class Object
{
	public string name;

	public static void Destroy(Object obj, float t = 0)
	{
		if (obj != null) Engine.Destroy(obj, t);
	}

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = Engine.Copy(original, null);
		copy.transform.localPosition = position;
		copy.transform.localRotation = rotation;
		Engine.Activate(copy);
		return copy;
	}

	/// <summary>
	/// The cast throws on anything but a GameObject, while Unity also takes a component and keeps
	/// its object.
	/// </summary>
	public static void DontDestroyOnLoad(Object target) { ((GameObject)target).mKeep = true; }
}

public class GameObject : Object
{
	public string tag = "Untagged";
	internal List<Component> mComponents = new List<Component>();
	internal bool mActive = true, mKeep, mDestroyed;

	public GameObject(string name)
	{
		this.name = name;
		mComponents.Add(new Transform { gameObject = this });
		Engine.sObjects.Add(this);
	}

	public Transform transform => (Transform)mComponents[0];
	public bool activeSelf => mActive;
	public bool activeInHierarchy => mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	/// <summary>
	/// Deactivating calls no OnDisable, and reactivating wakes only scripts never awoken, so
	/// OnEnable runs once; Unity calls OnDisable and OnEnable at each change.
	/// </summary>
	public void SetActive(bool value)
	{
		mActive = value;
		if (value) Engine.Activate(this);
	}

	public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
	public T[] GetComponents<T>() => mComponents.OfType<T>().ToArray();

	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		mComponents.Add(component);
		if (component is MonoBehaviour && !Engine.sBuilding) Engine.Activate(this);
		return component;
	}

	/// <summary>
	/// Only the name is matched, while Unity's Find also reads a name containing '/' as a path.
	/// </summary>
	public static GameObject Find(string name) => Engine.sObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() => gameObject.GetComponent<T>();

	public T GetComponentInParent<T>()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			T component = t.gameObject.GetComponent<T>();
			if (component != null) return component;
		}
		return default;
	}

	internal Component CopyTo(GameObject owner)
	{
		// This is a shallow copy, so fields pointing at objects in the original's hierarchy still
		// point there, while Unity's Instantiate points them at the copy's own objects.
		Component copy = (Component)MemberwiseClone();
		copy.gameObject = owner;
		return copy;
	}
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
	internal bool mAwoken, mStarted;

	public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

public class WaitForSeconds
{
	internal float mSeconds;
	public WaitForSeconds(float seconds) { mSeconds = seconds; }
}

public class Transform : Component
{
	internal List<Transform> mChildren = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation;

	public Transform parent { get; internal set; }
	public int childCount => mChildren.Count;
	public Transform GetChild(int index) => mChildren[index];

	public void SetParent(Transform newParent)
	{
		Vector3 nPos = position;
		parent?.mChildren.Remove(this);
		parent = newParent;
		newParent?.mChildren.Add(this);
		position = nPos;
	}

	// Positions add up through the parents; there is no scale, and rotations turn only the object.
	public Vector3 position
	{
		get => parent == null ? localPosition : parent.position + localPosition;
		set => localPosition = parent == null ? value : value - parent.position;
	}

	public Quaternion rotation
	{
		get => parent == null ? localRotation : new Quaternion { mZ = parent.rotation.mZ + localRotation.mZ };
		set => localRotation = parent == null ? value : new Quaternion { mZ = value.mZ - parent.rotation.mZ };
	}

	public Vector3 localEulerAngles => localRotation.eulerAngles;
}

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
}

/// <summary>A rotation about z only, kept as its angle in degrees.</summary>
public struct Quaternion
{
	internal float mZ;
	public static Quaternion identity => new Quaternion();
	public static Quaternion Euler(float x, float y, float z) => new Quaternion { mZ = z };
	public Vector3 eulerAngles => new Vector3(0, 0, (mZ % 360 + 360) % 360);

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
	{
		float nTurn = ((b.mZ - a.mZ) % 360 + 540) % 360 - 180;
		return new Quaternion { mZ = a.mZ + nTurn * Mathf.Clamp(t, 0, 1) };
	}
}

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Mathf
{
	public const float PI = (float)System.Math.PI;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	public static float Abs(float f) => System.Math.Abs(f);
	public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
	public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
	public static float Sin(float f) => (float)System.Math.Sin(f);
	public static int RoundToInt(float f) => (int)System.Math.Round(f);
}

public static class Time
{
	/// <summary>
	/// Every frame lasts a fixed 0.02 seconds, while Unity's deltaTime is the measured length of
	/// the last frame.
	/// </summary>
	public static float deltaTime => Engine.FrameTime;
}

public static class Random
{
	static System.Random sRandom = new System.Random();
	public static int Range(int min, int max) => sRandom.Next(min, max);
}

public static class Application
{
	public static int targetFrameRate = -1;
}

public static class QualitySettings
{
	public static int vSyncCount = 1;
}

public static class Screen
{
	public static int width = 1920, height = 1080;

	/// <summary>
	/// The fullscreen flag is ignored, while Unity applies it.
	/// </summary>
	public static void SetResolution(int width, int height, bool fullscreen)
	{
		Screen.width = width;
		Screen.height = height;
	}
}

public class Camera : Behaviour
{
	public float orthographicSize = 5;
	/// <summary>
	/// This returns the first camera on an active object, whatever its tag, while Unity's main is
	/// the first enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main => Engine.Live<Camera>().FirstOrDefault();
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
	public Vector2 velocity, centerOfMass;
	public float gravityScale = 1, angularDrag = 0.05f;

	/// <summary>Turning is not simulated: the torque is taken and has no effect.</summary>
	public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }
}

public struct JointMotor2D
{
	public float motorSpeed, maxMotorTorque;
}

public struct JointSuspension2D
{
	public float dampingRatio, frequency, angle;
}

public class WheelJoint2D : Behaviour
{
	public JointMotor2D motor;
	public JointSuspension2D suspension;
	public bool useMotor = true;
}

public class PhysicsMaterial2D : Object
{
	public float friction = 0.4f;
}

public abstract class Collider2D : Behaviour
{
	public bool isTrigger;
	public PhysicsMaterial2D sharedMaterial;
	internal abstract Vector2 HalfSize { get; }
}

public class CircleCollider2D : Collider2D
{
	public float radius = 0.5f;
	internal override Vector2 HalfSize => new Vector2(radius, radius);
}

public class BoxCollider2D : Collider2D
{
	public Vector2 size = new Vector2(1, 1);
	internal override Vector2 HalfSize => new Vector2(size.x / 2, size.y / 2);
}

public class AudioClip : Object { }

/// <summary>Plays nothing aloud: Play and Stop keep isPlaying, and every clip started is logged.</summary>
public class AudioSource : Behaviour
{
	public AudioClip clip;
	public bool loop, isPlaying;

	public void Play()
	{
		isPlaying = true;
		Engine.sPlayed.Add(clip.name);
	}

	public void Stop() { isPlaying = false; }
	public void PlayOneShot(AudioClip clip) { Engine.sPlayed.Add(clip.name); }
}

/// <summary>No clips: Play marks it playing, and it stays so.</summary>
public class Animation : Behaviour
{
	public bool isPlaying;
	public void Play() { isPlaying = true; }
}

/// <summary>Kept in PlayerPrefs.txt in the working folder, written at each Set.</summary>
public static class PlayerPrefs
{
	const string sPath = "PlayerPrefs.txt";
	static Dictionary<string, string> sValues;

	static Dictionary<string, string> Values => sValues ??= System.IO.File.Exists(sPath)
		? System.IO.File.ReadAllLines(sPath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
		: new Dictionary<string, string>();

	static void Set(string key, string value)
	{
		Values[key] = value;
		System.IO.File.WriteAllLines(sPath, Values.Select(p => p.Key + "=" + p.Value));
	}

	public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

	public static int GetInt(string key, int defaultValue) =>
		Values.TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

	public static float GetFloat(string key, float defaultValue) =>
		Values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

	public static void DeleteAll()
	{
		sValues = new Dictionary<string, string>();
		System.IO.File.Delete(sPath);
	}
}
