// Stand-in for the Unity engine: UI components (UnityEngine.UI) and the event system (UnityEngine.EventSystems).
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class RawImage : MonoBehaviour
	{
		public Texture texture { get; set; }
	}

	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }

		/// <summary>Makes this the event system's selected object.</summary>
		public void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
	}

	public class Button : Selectable
	{
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>The last enabled event system is the current one; it keeps the selected object.</summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		public int pixelDragThreshold { get; set; } = 10;
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

		void OnEnable() => current = this;
	}
}
