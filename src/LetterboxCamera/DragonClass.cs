using UnityEngine;

namespace LetterboxCamera {
    /// <summary>
    /// The runner's dragon: how much fruit and meat it has eaten.
    /// </summary>
    public class DragonClass : MonoBehaviour
    {
        public int fruit;
        public int meat;

        public int GetFruit()
        {
            return fruit;
        }

        public int GetMeat()
        {
            return meat;
        }
    }
}
