// Stand-in for the Unity engine's rendering, animation, particle and audio components (no rendering, no playback):
// they only hold the state scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Renderer copies its materials on the first read of material and drops those copies when a
	/// material is assigned, while each CopyFrom carries the held fields over when Instantiate
	/// copies a component. Shader.Find here always gives a new Shader named after its argument,
	/// unlike Unity, which gives null for a name it cannot find.
	/// </summary>
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "New Material";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
		}

		internal override Object CloneAsset()
		{
			return new Material(this) { name = name + "(Clone)" };
		}

		// "_Color" reads white until set, like Unity's default material colour.
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			if (m_Colors.TryGetValue(propertyName, out Color c))
				return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		// No rendering: a texture is not kept.
		public void SetTexture(string propertyName, Texture texture) { }
	}

	public class Texture : Object
	{
		protected Texture() { }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class MeshFilter : Component { }

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get { CheckAlive(); return m_Enabled; } set { CheckAlive(); m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0)
				m_Materials = new Material[1];
			m_Materials[0] = m;
			m_Instanced = false;
		}

		// Like Unity, the first read makes this renderer its own copies of its materials ("X (Instance)").
		void InstanceMaterials()
		{
			if (m_Instanced)
				return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null)
					m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
			m_Instanced = true;
		}

		public Material material
		{
			get { InstanceMaterials(); return sharedMaterial; }
			set { SetFirst(value); }
		}

		// The world box around a unit cube at the object's origin (there are no meshes).
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				var b = new Bounds(t.position, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 0.5f : -0.5f, (i & 4) != 0 ? 0.5f : -0.5f)));
				return b;
			}
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var r = (Renderer)src;
			m_Enabled = r.m_Enabled;
			m_Materials = (Material[])r.m_Materials.Clone();
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class AnimationState
	{
		public float time { get; set; }
	}

	// No playback: states are made on demand and Stop rewinds them.
	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (name == null)
					return null;
				if (!m_States.TryGetValue(name, out AnimationState s))
				{
					s = new AnimationState();
					m_States[name] = s;
				}
				return s;
			}
		}

		public void Play() { }

		public void Play(string animation) { }

		public void Stop()
		{
			foreach (AnimationState s in m_States.Values)
				s.time = 0f;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var e = (ParticleEmitter)src;
			emit = e.emit;
		}
	}

	public sealed class ParticleAnimator : Component
	{
		public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var a = (ParticleAnimator)src;
			colorAnimation = (Color[])a.colorAnimation.Clone();
		}
	}

	public sealed class AudioListener : Behaviour { }
}
