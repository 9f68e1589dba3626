using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;

namespace LetterboxCamera {
    public class FoodTracker : MonoBehaviour
    {
        public DragonClass dragon;
        public Text[] textPieces;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < textPieces.Length; i++)
            {
                // Every text shows the fruit and meat total combined, rewritten each frame.
                textPieces[i].text = (dragon.GetFruit() + dragon.GetMeat()).ToString();
            }
        }
    }
    public class GameManager : MonoBehaviour
    {
        public DragonClass player;
        public int meatToWin = 3;
        public int fruitToWin = 3;

        // Use this for initialization
        void Start()
        {

        }
        // Update is called once per frame
        void Update()
        {
            // Either count exactly equal to its target counts as a win. The check and log repeat
            // every frame while that holds.
            if (player.GetMeat() == meatToWin || player.GetFruit() == fruitToWin)
            {
                Debug.Log("You've Won Meat " + player.GetMeat() + " Fruit " + player.GetFruit());
            }
        }
    }

    public class PlayerScrollScript : MonoBehaviour
    {
        public float speed = 1f;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void FixedUpdate()
        {
            // Moves speed units along +x per physics step, not scaled by time. The rate depends on
            // the fixed timestep.
            Vector3 temp = new Vector3(1f, 0f, 0f);
            temp = speed * temp;
            gameObject.transform.position = gameObject.transform.position + temp;
        }
    }
    public class TeleportPlayer : MonoBehaviour
    {
        public Parralax[] parralaxObjects;
        public float newX = -12.98f;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        //When a dragon enters the trigger, move it and the parallax objects back by the same offset
        public void OnTriggerEnter2D(Collider2D coll)
        {
            DragonClass dragon = coll.gameObject.GetComponent<DragonClass>();
            if (dragon != null)
            {
                // calc is the offset that lands the dragon exactly on newX. For example, x = 20
                // gives calc = 32.98 and a new x of -12.98. The parallax objects shift by the same
                // calc, so their spacing to the dragon is kept.
                var calc = dragon.transform.position.x - newX;
                dragon.transform.position = new Vector3(dragon.transform.position.x - calc, dragon.transform.position.y, dragon.transform.position.z);
                 for (int i = 0; i < parralaxObjects.Length; i++)
                 {
                    parralaxObjects[i].IgnoreNextFrame();
                    parralaxObjects[i].transform.position = new Vector3(parralaxObjects[i].transform.position.x - calc, parralaxObjects[i].transform.position.y, parralaxObjects[i].transform.position.z);
                }
            }
        }
    }
    public class LoopingTerrain : MonoBehaviour
    {
        public GameObject upperTerrainDummy;
        public GameObject lowerTerrainDummy;
        public Vector3 jumpPosition;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            Vector3 temp = upperTerrainDummy.transform.position;
            // Once the lower dummy reaches or passes the upper dummy's x, the terrain shifts by
            // jumpPosition. This repeats each frame the condition holds.
            if (lowerTerrainDummy.transform.position.x <= temp.x) {
                gameObject.transform.position += jumpPosition;
            }
        }
    }
}
