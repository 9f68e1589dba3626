using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Values match Android's view Gravity constants, so they must not be renumbered.
    /// </summary>
    public enum Gravity
    {
        /// <summary>Push object to the top of its container, not changing its size.</summary>
        TOP = 48,
        /// <summary>Push object to the bottom of its container, not changing its size.</summary>
        BOTTOM = 80,
        /// <summary>Push object to the left of its container, not changing its size.</summary>
        LEFT = 3,
        /// <summary>Push object to the right of its container, not changing its size.</summary>
        RIGHT = 5,
        /// <summary>Place object in the horizontal center of its container,
        /// not changing its size.</summary>
        CENTER_HORIZONTAL = 1
    }
}
