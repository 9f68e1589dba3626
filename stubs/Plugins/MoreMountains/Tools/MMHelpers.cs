// Stand-in for the MoreMountains tools: ray casts, maths, image fades, input buttons and inspector attributes.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.Tools
{
	public static class MMDebug
	{
		/// <summary>A Physics2D ray cast; nothing is drawn.</summary>
		public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false) =>
			Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
	}

	public static class MMMaths
	{
		/// <summary>Maps x from the range A..B onto C..D.</summary>
		public static float Remap(float x, float A, float B, float C, float D) => C + (x - A) / (B - A) * (D - C);
	}

	public static class MMFade
	{
		/// <summary>Fades the image's colour to the target colour over the duration.</summary>
		public static IEnumerator FadeImage(Image target, float duration, Color color)
		{
			Color start = target.color;
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				target.color = Color.Lerp(start, color, elapsed / duration);
				yield return null;
			}
			target.color = color;
		}
	}

	public static class MMInput
	{
		public enum ButtonStates
		{
			Off,
			ButtonDown,
			ButtonPressed,
			ButtonUp
		}

		/// <summary>A button whose state a GUI button sets; ButtonDown lasts one frame.</summary>
		public class IMButton
		{
			public MMStateMachine<ButtonStates> State { get; protected set; } = new MMStateMachine<ButtonStates>(null, false);
		}
	}

	/// <summary>An inspector note on a field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class InformationAttribute : Attribute
	{
		public enum InformationType
		{
			Error,
			Info,
			None,
			Warning
		}

		public readonly string Message;
		public readonly InformationType Type;
		public readonly bool MessageAfterProperty;

		public InformationAttribute(string message, InformationType type, bool messageAfterProperty)
		{
			Message = message;
			Type = type;
			MessageAfterProperty = messageAfterProperty;
		}
	}

	/// <summary>Shows a field in the inspector without letting it be edited.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ReadOnlyAttribute : Attribute
	{
	}
}
