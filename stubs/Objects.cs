// Stand-in for the Unity engine (not the engine): objects, components, time, input and settings,
// with the members that src/, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }
		internal virtual bool destroyed { get; set; }

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) =>
			a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
		/// <summary>
		/// Casts to GameObject, so destroying a component throws InvalidCastException here, unlike
		/// Unity, which removes just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy((GameObject)obj, t);
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab, dying;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool destroyed => gameObject.destroyed;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	/// <summary>Local position and rotation under the parent; children follow their parent.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Keeps the world position and rotation, as the engine does.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var (worldPosition, worldRotation) = (position, rotation);
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
		public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);
		/// <summary>
		/// Matches direct children by name only; Unity also takes a path such as "Canvas/Image".
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
	}

	public enum ForceMode { VelocityChange }

	/// <summary>Moved by its velocity each physics step unless kinematic; no gravity.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		public void MovePosition(Vector3 position) => this.position = position;
	}

	/// <summary>A sphere around its object's position.</summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true from then on here; in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Camera : Component
	{
		/// <summary>
		/// Returns the first camera found; Unity takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	public class HideInInspector : Attribute
	{
	}

	public static class Time
	{
		public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1f;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static float GetFloat(string key) => values.TryGetValue(key, out var value) && value is float f ? f : 0f;
		public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetInt(string key, int value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
		public static void Save()
		{
		}
	}

	public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, R, M, Backspace, Escape }

	/// <summary>What is pressed this frame, as the host sets it.</summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool leftButton;
		public static Vector2 mouseScrollDelta;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
		public static bool GetMouseButton(int button) => button == 0 && leftButton;
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public float fillAmount = 1f;
		public Color color = Color.white;
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.Component
	{
		public string text = "";
	}
}

namespace UnityEngine.Rendering
{
	public class VolumeComponent
	{
	}

	public class VolumeProfile
	{
		public readonly List<VolumeComponent> components = new List<VolumeComponent>();

		public bool TryGet<T>(out T component) where T : VolumeComponent
		{
			component = components.OfType<T>().FirstOrDefault();
			return component != null;
		}
	}

	public class Volume : Component
	{
		public VolumeProfile profile = new VolumeProfile();
	}
}

namespace UnityEngine.Rendering.Universal
{
	public class MotionBlur : VolumeComponent
	{
	}

	public class Vignette : VolumeComponent
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.scenesInBuild[sceneBuildIndex]);
	}
}
