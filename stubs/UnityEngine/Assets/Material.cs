// Stand-in for the Unity engine's Material and Shader (UnityEngine). A Shader is known by its name
// (Find returns the one Shader of that name); a Material keeps its shader and a bag of the colour,
// float and texture properties set on it (nothing reads vectors, so they are not kept). A colour
// that was never set reads as white, the usual default of a shader's colour property.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		private Shader(string pName)
		{
			name = pName;
		}

		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader tShader;
			if (!sShaders.TryGetValue(name, out tShader) || tShader == null)
			{
				tShader = new Shader(name);
				sShaders[name] = tShader;
			}
			return tShader;
		}
	}

	public class Material : Object
	{
		private sealed class PropertyBag
		{
			public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
			public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
			public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

			public PropertyBag Copy()
			{
				PropertyBag tCopy = new PropertyBag();
				foreach (var tEntry in colors) { tCopy.colors[tEntry.Key] = tEntry.Value; }
				foreach (var tEntry in floats) { tCopy.floats[tEntry.Key] = tEntry.Value; }
				foreach (var tEntry in textures) { tCopy.textures[tEntry.Key] = tEntry.Value; }
				return tCopy;
			}
		}

		private Owned<PropertyBag> mBag;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = string.Empty;
		}

		public Material(Material source)
		{
			if (source != null)
			{
				shader = source.shader;
				name = source.name;
				Owned<PropertyBag>.Set(ref mBag, this, source.Bag.Copy());
			}
		}

		private PropertyBag Bag
		{
			get { return Owned<PropertyBag>.Get(ref mBag, this, () => new PropertyBag(), p => p.Copy()); }
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color GetColor(string propertyName)
		{
			Color tColor;
			return Bag.colors.TryGetValue(propertyName, out tColor) ? tColor : new Color(1f, 1f, 1f, 1f);
		}

		public void SetColor(string propertyName, Color color)
		{
			Bag.colors[propertyName] = color;
		}

		public float GetFloat(string propertyName)
		{
			float tValue;
			return Bag.floats.TryGetValue(propertyName, out tValue) ? tValue : 0f;
		}

		public void SetFloat(string propertyName, float value)
		{
			Bag.floats[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
		}

		public Texture GetTexture(string propertyName)
		{
			Texture tValue;
			return Bag.textures.TryGetValue(propertyName, out tValue) ? tValue : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			Bag.textures[propertyName] = texture;
		}
	}
}
