// Stand-in for the rest of the Unity engine that the scripts touch (UnityEngine): cameras,
// renderers, materials, meshes, textures, sprites, animators, particle systems and audio, which only
// hold their values since nothing renders or plays here; ScriptableObject and the editor attributes;
// Debug, Application (persistentDataPath, Quit) and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public Color backgroundColor { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					Camera cam = go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
					if (cam != null && cam.isActiveAndEnabled) return cam;
				}
				return null;
			}
		}

		/// <summary>Screen pixels (a 1080 x 1920 portrait screen) and a depth in front of the camera to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			const float width = 1080f, height = 1920f;
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			float halfWidth = halfHeight * width / height;
			Vector3 local = new Vector3((position.x / width * 2f - 1f) * halfWidth, (position.y / height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Texture : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(Material source)
		{
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Texture mainTexture { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
	}

	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
	}

	public class Renderer : Component
	{
		[NonSerialized] Material instance;
		Material shared;
		MaterialPropertyBlock block = new MaterialPropertyBlock();

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => shared; set { shared = value; instance = null; } }
		// The first read makes this renderer its own copy of the shared material, as the engine does.
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = shared == null ? new Material() : new Material(shared);
					shared = instance;
				}
				return instance;
			}
		}
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block = new MaterialPropertyBlock();
			foreach (var pair in properties.colors) block.colors[pair.Key] = pair.Value;
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.colors.Clear();
			foreach (var pair in block.colors) dest.colors[pair.Key] = pair.Value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public bool emitting { get; set; } = true;
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		internal string state;

		public void Play(string stateName) => Play(stateName, -1, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
	}

	public class ParticleSystem : Component
	{
		float emissionRate = 10f;

		public void Play() { }
		public EmissionModule emission => new EmissionModule(this);

		/// <summary>A handle onto the system's emission settings, as the engine's module structs are.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public float rateOverTime { get => system.emissionRate; set => system.emissionRate = value; }
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public void Play() { }
	}

	public class Sprite : Object
	{
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Assets are made without arguments; a class with no such constructor still gets one.
			ConstructorInfo ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			T asset = ctor != null ? (T)ctor.Invoke(null) : (T)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(T));
			asset.name = string.Empty;
			return asset;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
	}

	public static class Application
	{
		/// <summary>PERSISTENT_DATA_PATH when set, else a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "SnakeMaze");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			Debug.Log("APPLICATION >> Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class JsonUtility
	{
		// Public fields only, as the engine's serialiser.
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers = { info => { for (int i = info.Properties.Count - 1; i >= 0; i--) if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i); } }
			}
		};

		public static string ToJson(object obj) => obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options);

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default;
			try
			{
				return JsonSerializer.Deserialize<T>(json, options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}
}
