// Stand-in for the Unity engine's rendering and effects (renderers, projectors, particles, cloth,
// render settings, Graphics): nothing is drawn; each holds the values that scripts set and read.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { new Material() };

		public Material material
		{
			// Returns the first shared material itself, unlike Unity, which gives a per-renderer
			// copy, so edits reach every user of it.
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
			}
		}

		public Material[] materials
		{
			get { return (Material[])sharedMaterials.Clone(); }
			set { sharedMaterials = (Material[])value.Clone(); }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Projector : Behaviour
	{
		public float aspectRatio = 1f;
		public float farClipPlane = 100f;
		public float orthographicSize = 10f;
		public Material material;
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float playbackSpeed = 1f;
		public Color startColor = Color.white;
		public float startDelay;
		public float startRotation;
		public float startSpeed = 5f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Cloth : Component
	{
		public bool enabled = true;
	}

	public class RenderTexture : Texture
	{
	}

	public sealed class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
	}

	public sealed class LightProbes : Object
	{
	}

	public sealed class LightmapSettings
	{
		public static LightProbes lightProbes { get; set; }
	}

	public class Graphics
	{
		/// <summary>
		/// Draws nothing in this stub; Unity copies source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}
	}
}
