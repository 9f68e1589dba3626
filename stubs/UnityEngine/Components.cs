// Stand-in for the Unity engine: the built-in components that hold state (animation, sprites, sound, physics, camera).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}

	/// <summary>Holds the animation parameters; a trigger that was set reads as a true bool.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }

		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
		/// <summary>
		/// The trigger stays set until SetBool clears it, unlike Unity, which resets a trigger once
		/// a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public bool flipX { get; set; }
	}

	/// <summary>Art is not in the repo: a sprite is a blank, named placeholder.</summary>
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	/// <summary>Keeps the play state; no sound is output.</summary>
	public class AudioSource : Behaviour
	{
		bool paused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		/// <summary>
		/// Only stored here: nothing starts playback on awake, whereas Unity plays the clip when a
		/// source with this on wakes.
		/// </summary>
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
		}

		public void Pause()
		{
			paused |= isPlaying;
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying |= paused;
			paused = false;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }
	}

	/// <summary>A ray's hit; it tests true when something was hit.</summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled box collider of an active object on the mask's layers that the ray meets.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			foreach (GameObject go in Host.objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					// Only box colliders are tested in this stub, unlike Unity, which tests all 2D
					// collider shapes.
					if (c is BoxCollider2D box && box.enabled && !box.destroyed)
					{
						float? t = Enter(origin, dir, box);
						if (t.HasValue && t.Value <= distance && (!best || t.Value < best.distance))
						{
							best = new RaycastHit2D { collider = box, distance = t.Value };
						}
					}
				}
			}
			return best;
		}

		static float? Enter(Vector2 origin, Vector2 dir, BoxCollider2D box)
		{
			// The box is placed by position, offset and scale only; rotation is ignored, unlike
			// Unity, where a rotated box collider turns with its object.
			Vector3 scale = box.transform.lossyScale;
			Vector2 center = (Vector2)box.transform.position + new Vector2(box.offset.x * scale.x, box.offset.y * scale.y);
			Vector2 half = new Vector2(Math.Abs(box.size.x * scale.x) / 2, Math.Abs(box.size.y * scale.y) / 2);
			float near = 0f;
			float far = float.PositiveInfinity;
			float[] o = { origin.x - center.x, origin.y - center.y };
			float[] d = { dir.x, dir.y };
			float[] h = { half.x, half.y };
			for (int axis = 0; axis < 2; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-6f)
				{
					if (Math.Abs(o[axis]) > h[axis])
					{
						return null;
					}
					continue;
				}
				float t1 = (-h[axis] - o[axis]) / d[axis];
				float t2 = (h[axis] - o[axis]) / d[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : (float?)null;
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	/// <summary>The aspect follows the screen.</summary>
	public class Camera : Behaviour
	{
		public float aspect => (float)Screen.width / Screen.height;
	}
}
