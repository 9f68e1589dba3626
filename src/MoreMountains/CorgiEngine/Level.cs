using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Enumeration of all levels
	/// </summary>
    public enum LEVEL
    {
        /// <summary>
        /// Zero is the default for an unset LEVEL field, so NONE marks that no level was chosen.
        /// </summary>
        NONE = 0,
		LEVEL1 = 1,
		LEVEL2 = 2,
		LEVEL3 = 3,
		LEVEL4 = 4,
		LEVEL5 = 5,
		LEVEL6 = 6,
		LEVEL7 = 7,
		LEVEL8 = 8,
		LEVEL9 = 9,
		LEVEL10 = 10
    }
}
