using UnityEngine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Level map path element, a path element has its own world position, and possible u/r/d/l connections to neighboring path elements
	/// Access to a path element allows the level map character to choose a potential destination
	/// </summary>
	public class LevelMapPathElement : MonoBehaviour
	{
		public int order;
		public LevelMapCharacter character;
		/// if AutomaticMovement isn't on, the character will stop at this path element
		/// otherwise, it'll go onto the next path element on his right or left
		public bool AutomaticMovement;

		/// <summary>
		/// Links are one-way: setting Right here does not make the neighbour's Left point back.
		/// </summary>
		[Header("Possible Directions")] 
		/// a variable to define to which path element this path element connects
		public LevelMapPathElement Up;

		/// a variable to define to which path element this path element connects
		public LevelMapPathElement Right;
		/// a variable to define to which path element this path element connects
		public LevelMapPathElement Down;
		/// a variable to define to which path element this path element connects
		public LevelMapPathElement Left;

		/// <summary>
		/// Determines whether this instance can go up.
		/// </summary>
		/// <returns><c>true</c> if this instance can go up; otherwise, <c>false</c>.</returns>
		public virtual bool CanGoUp()
		{
			// A direction is open only when a neighbour is assigned there.
			if (Up!=null)
			{
				return true;
			}
			return false;
		}

		public virtual bool CanGoRight()
		{
			if (Right!=null)
			{
				return true;
			}
			return false;
		}

		public virtual bool CanGoDown()
		{
			if (Down!=null)
			{
				return true;
			}
			return false;
		}

		public virtual bool CanGoLeft()
		{
			if (Left!=null)
			{
				return true;
			}
			return false;
		}

		protected virtual void Start()
		{

		}
			
		/// <summary>
		/// Triggered by the level map character, this method determines what happens if the character touches this path element
		/// </summary>
		public virtual void OnTriggerStay2D(Collider2D collider)
		{

			// This runs on every physics step while touching, so the current element is refreshed
			// continuously.
			LevelMapCharacter mapCharacter = collider.GetComponent<LevelMapCharacter>();

			if (mapCharacter == null)
			{
				// if this didn't collide with a level map character, we do nothing and exit
				return;
			}

			// if this gets hit by a level map character, we pass it a pointer to itself
			// meaning the character will be aware of its position, so that we can then move
			mapCharacter.CollidingWithAPathElement=true;
			mapCharacter.SetCurrentPathElement(this);

			// if this path element is on automatic movement mode...
		    if (AutomaticMovement)
			{
				// ... we automatically move the character to the right or to the left
				if ((mapCharacter.LastVisitedPathElement != Right) && (Right != null)){
					mapCharacter.SetDestination(Right);
				}
				// If both neighbours differ from the last visited element, Left is set after Right
				// and wins.
				if ((mapCharacter.LastVisitedPathElement != Left) && (Left != null)){
					mapCharacter.SetDestination(Left);
				}
					
			}
		}


		/// <summary>
		/// Triggered by the level map character, this method determines what happens if the character stops touching this path element
		/// </summary>
		public virtual void OnTriggerExit2D(Collider2D collider)
		{
			LevelMapCharacter mapCharacter = collider.GetComponent<LevelMapCharacter>();
			if (mapCharacter == null)
			{
				// if this didn't collide with a level map character, we do nothing and exit
				return;
			}

			// we let the character know he's no longer on this path element
			// we tell it the last path element it visited is this one
			mapCharacter.CollidingWithAPathElement=false;
			mapCharacter.SetCurrentPathElement(null);
			// This is recorded on exit so that automatic movement at the next element will not
			// send the character back here.
			mapCharacter.LastVisitedPathElement=this;

		}
		
			
		/// <summary>
		/// A virtual method, which does nothing, but can be overridden to do something if the character/path element link gets changed to Pointer mode
		/// </summary>
		public virtual void OnTriggerEnter2D(Collider2D collider)
		{
			LevelMapCharacter mapCharacter = collider.GetComponent<LevelMapCharacter>();
			if (mapCharacter == null)
			{
				// if this didn't collide with a level map character, we do nothing and exit
				return;
			}
		}
		
		/// <summary>
		/// Draws visible rays to show links with other connected path elements
		/// </summary>
		protected virtual void OnDrawGizmos()
		{
			if (Up!=null)
			{
				// Blue means the neighbour links back to this element, and red means the link only
				// goes one way.
				if (Up.Down==this)
				{
					Gizmos.color=Color.blue;	
				}
				else
				{
					Gizmos.color=Color.red;	
				}
				Gizmos.DrawLine(transform.position,Up.transform.position);
			}

			if (Right!=null)
			{
				if (Right.Left==this)
				{
					Gizmos.color=Color.blue;	
				}
				else
				{
					Gizmos.color=Color.red;	
				}
				Gizmos.DrawLine(transform.position,Right.transform.position);
			}

			if (Down!=null)
			{
				if (Down.Up==this)
				{
					Gizmos.color=Color.blue;	
				}
				else
				{
					Gizmos.color=Color.red;	
				}
				Gizmos.DrawLine(transform.position,Down.transform.position);
			}

			if (Left!=null)
			{
				if (Left.Right==this)
				{
					Gizmos.color=Color.blue;	
				}
				else
				{
					Gizmos.color=Color.red;	
				}
				Gizmos.DrawLine(transform.position,Left.transform.position);
			}
		}

		public void goHere() {
	
			// we tell the character to go to this element
			character.HandleTouchInput(this);

		}
	}
}
