// Stand-in for the Unity engine's rendering, animation, particle and audio components (no rendering, no playback):
// they only hold the state scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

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
			CopyProperties(source);
		}

		void CopyProperties(Material source)
		{
			foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
			foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
		}

		internal override Object CloneAsset()
		{
			return new Material(this) { name = name + "(Clone)" };
		}

		// "_Color" reads white until set, like Unity's default material colour.
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			if (m_Colors.TryGetValue(propertyName, out Color c))
				return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return m_Textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { return m_Floats.TryGetValue(propertyName, out float f) ? f : 0f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName);
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) { m_Mesh = ((MeshFilter)src).m_Mesh; }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);

		public bool enabled { get { CheckAlive(); return m_Enabled; } set { CheckAlive(); m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0)
				m_Materials = new Material[1];
			m_Materials[0] = m;
			m_Instanced = false;
		}

		// Like Unity, the first read makes this renderer its own copies of its materials ("X (Instance)").
		void Instance()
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
			get { Instance(); return sharedMaterial; }
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; }
		}

		// Mesh-space box that `bounds` transforms to world space (default a unit cube at the origin).
		public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 c = m_LocalBounds.center, h = m_LocalBounds.extents;
				var b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
				return b;
			}
		}

		public bool isVisible { get { return m_Enabled && m_GameObject.ActiveInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var r = (Renderer)src;
			m_Enabled = r.m_Enabled;
			m_Materials = (Material[])r.m_Materials.Clone();
			m_LocalBounds = r.m_LocalBounds;
			castShadows = r.castShadows;
			receiveShadows = r.receiveShadows;
			sortingOrder = r.sortingOrder;
		}
	}

	public class MeshRenderer : Renderer { }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get; set; } = 1f;
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float weight { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; internal set; }
	}

	// No playback: Play marks the state as playing and records its name (LastPlayed); states are made on demand.
	public sealed class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		bool m_Playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		// Host side: the name given to the last Play call ("" for Play() without a clip).
		public string LastPlayed { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				if (name == null)
					return null;
				if (!m_States.TryGetValue(name, out AnimationState s))
				{
					s = new AnimationState { name = name };
					if (clip != null && clip.name == name)
					{
						s.clip = clip;
						s.length = clip.length;
					}
					m_States[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying { get { return m_Playing; } }
		public bool IsPlaying(string name) { return m_Playing && LastPlayed == name; }

		public bool Play()
		{
			return Play(clip != null ? clip.name : string.Empty);
		}

		public bool Play(string animation)
		{
			foreach (AnimationState other in m_States.Values)
				other.enabled = false;
			AnimationState s = this[animation];
			if (s != null)
				s.enabled = true;
			LastPlayed = animation;
			m_Playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
			m_Playing = false;
		}

		public void Stop(string name)
		{
			if (m_States.TryGetValue(name, out AnimationState s))
			{
				s.enabled = false;
				s.time = 0f;
			}
			if (LastPlayed == name)
				m_Playing = false;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Sample() { }

		public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var a = (Animation)src;
			clip = a.clip;
			playAutomatically = a.playAutomatically;
			wrapMode = a.wrapMode;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		int m_Count;

		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public int particleCount { get { return m_Count; } }

		public void Emit() { m_Count += (int)Random.Range(minEmission, maxEmission); }
		public void Emit(int count) { m_Count += Math.Max(0, count); }
		public void ClearParticles() { m_Count = 0; }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var e = (ParticleEmitter)src;
			enabled = e.enabled;
			emit = e.emit;
			minEmission = e.minEmission;
			maxEmission = e.maxEmission;
			minEnergy = e.minEnergy;
			maxEnergy = e.maxEnergy;
			minSize = e.minSize;
			maxSize = e.maxSize;
		}
	}

	public sealed class ParticleAnimator : Component
	{
		public bool autodestruct { get; set; }
		public bool doesAnimateColor { get; set; } = true;
		public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var a = (ParticleAnimator)src;
			autodestruct = a.autodestruct;
			doesAnimateColor = a.doesAnimateColor;
			colorAnimation = (Color[])a.colorAnimation.Clone();
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
