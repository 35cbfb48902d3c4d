// Plain stand-in of the engine's rendering: renderers, materials, shaders, textures and particle systems
// hold what the game sets and give it back; nothing is drawn.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] materialList;

		// Made on first use, so each renderer (and each copy of one) has its own.
		public Material[] materials
		{
			get
			{
				if (materialList == null)
				{
					materialList = new Material[] { new Material(null) };
				}
				return materialList;
			}
			set { materialList = value; }
		}

		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { materials = new Material[] { value }; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
