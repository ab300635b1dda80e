// Stand-in for the Unity engine: art assets. Nothing is drawn, so each holds only what scripts set
// and read; a missing asset is a blank placeholder of its kind.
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

	public partial class Sprite : Object
	{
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
		}

		public Shader shader { get; set; }
	}

	public class Shader : Object
	{
	}

	public partial class Font : Object
	{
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

	public class RuntimeAnimatorController : Object
	{
	}

	public class Camera : Behaviour
	{
	}
}
