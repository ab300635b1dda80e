// Stand-in for the Unity engine: art assets. Nothing is drawn, so each holds only what scripts set
// and read; a missing asset is a blank placeholder of its kind.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>A sprite of that part of the texture; the texture is not kept, since nothing is drawn.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture == null ? "" : texture.name, rect = rect };
		}
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
			foreach (var p in source.properties)
			{
				properties[p.Key] = p.Value;
			}
		}

		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public string[] shaderKeywords { get; set; } = new string[0];

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		T Get<T>(string name, T fallback)
		{
			object v;
			return properties.TryGetValue(name, out v) && v is T t ? t : fallback;
		}

		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_Offset"] = value; }

		public void EnableKeyword(string keyword)
		{
			if (!IsKeywordEnabled(keyword))
			{
				shaderKeywords = shaderKeywords.Concat(new[] { keyword }).ToArray();
			}
		}

		public void DisableKeyword(string keyword)
		{
			shaderKeywords = shaderKeywords.Where(k => k != keyword).ToArray();
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return shaderKeywords.Contains(keyword);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		/// <summary>Shaders are not compiled: a name gives one shader object of that name.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader { name = name };
				shaders[name] = s;
			}
			return s;
		}

		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Mesh : Object
	{
	}

	public class Avatar : Object
	{
	}

	/// <summary>An animator controller: its states (the first is the default) and its scripts, when its data file lists them.</summary>
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class State
		{
			public string name;
			public float length;
			public string next;
			/// <summary>Parameter conditions that enter the state when all hold (Animator.Holds).</summary>
			public List<string> when;
			/// <summary>The states it is entered from by its conditions (none: any).</summary>
			public List<string> from;
			/// <summary>Objects below the animator, by path, that are active in this state.</summary>
			public List<string> shows;
			/// <summary>Animation events sent when it begins: "Method" or "Method argument".</summary>
			public List<string> events;
		}

		public List<State> states;
		/// <summary>Its trigger parameters: a state entered by its conditions uses up the triggers among them.</summary>
		public List<string> triggers;
		/// <summary>The StateMachineBehaviour types on its states, by class name.</summary>
		public List<string> behaviours;
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	/// <summary>Draws nothing; maps between the screen (Screen.width x height) and the world as Unity does.</summary>
	public class Camera : Behaviour
	{
		float? fixedAspect;

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		/// <summary>The viewport, in parts of the screen.</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		internal Shader replacementShader;

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float aspect
		{
			get { return fixedAspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
			set { fixedAspect = value; }
		}

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			replacementShader = shader;
		}

		/// <summary>Half the view's height and width at one unit in front of the camera.</summary>
		Vector2 HalfExtent(float depth)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformDirection(position - transform.position);
			Vector2 half = HalfExtent(local.z);
			Rect px = pixelRect;
			float nx = half.x != 0f ? local.x / half.x : 0f;
			float ny = half.y != 0f ? local.y / half.y : 0f;
			return new Vector3(px.x + (nx + 1f) * 0.5f * px.width, px.y + (ny + 1f) * 0.5f * px.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect px = pixelRect;
			Vector2 half = HalfExtent(position.z);
			float nx = px.width > 0f ? (position.x - px.x) / px.width * 2f - 1f : 0f;
			float ny = px.height > 0f ? (position.y - px.y) / px.height * 2f - 1f : 0f;
			return transform.position + transform.TransformDirection(new Vector3(nx * half.x, ny * half.y, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
