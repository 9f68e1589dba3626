// Stand-in for the Corgi Engine: the level map character, HUD progress bars, and types the scripts only name.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>Walks the level map towards its destination at CharacterSpeed; the path elements tell it where it is.</summary>
	public class LevelMapCharacter : MonoBehaviour
	{
		public float CharacterSpeed = 5f;

		public bool CollidingWithAPathElement { get; set; }
		public LevelMapPathElement LastVisitedPathElement { get; set; }
		public LevelMapPathElement CurrentPathElement { get; protected set; }
		public LevelMapPathElement Destination { get; protected set; }

		public void SetCurrentPathElement(LevelMapPathElement current) => CurrentPathElement = current;

		public void SetDestination(LevelMapPathElement destination) => Destination = destination;

		/// <summary>A touched path element becomes the destination.</summary>
		public void HandleTouchInput(LevelMapPathElement touched) => SetDestination(touched);

		/// <summary>Puts the character back on the element it stands on, or last left, and ends its walk.</summary>
		public void reInitializePosition()
		{
			LevelMapPathElement element = CurrentPathElement != null ? CurrentPathElement : LastVisitedPathElement;
			if (element != null)
			{
				transform.position = element.transform.position;
			}
			Destination = null;
		}

		protected virtual void Update()
		{
			if (Destination == null)
			{
				return;
			}
			transform.position = Vector3.MoveTowards(transform.position, Destination.transform.position, CharacterSpeed * Time.deltaTime);
			if (transform.position == Destination.transform.position)
			{
				Destination = null;
			}
		}
	}

	/// <summary>A bar showing a value between its bounds as a 0..1 fill.</summary>
	public class ProgressBar : MonoBehaviour
	{
		public string PlayerID;
		public float BarProgress { get; protected set; }

		public void UpdateBar(float currentValue, float minValue, float maxValue) =>
			BarProgress = MoreMountains.Tools.MMMaths.Remap(currentValue, minValue, maxValue, 0f, 1f);
	}

	public class CheckPoint : MonoBehaviour
	{
	}

	public class Fading : MonoBehaviour
	{
	}

	public class SaveLoadManager : MonoBehaviour
	{
	}

	public class DialogueZoneEnd : MonoBehaviour
	{
	}
}
