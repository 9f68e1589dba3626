/*
 * Chooses between two marker objects by their distance to a given object, falling back to the
 * first marker when no second one is set.
 */
using UnityEngine;

public class BossPosition : MonoBehaviour
{
    public GameObject firstPosition;
    public GameObject secondPosition;

    public GameObject getNearestPosition(GameObject obj)
    {
        if (secondPosition != null)
        {
            var distance1 = Vector3.Distance(firstPosition.transform.position, obj.transform.position);
            var distance2 = Vector3.Distance(secondPosition.transform.position, obj.transform.position);

            // The farther marker wins: distances 5 and 3 return firstPosition, and equal distances
            // return secondPosition.
            if (distance1 > distance2)
            {
                return firstPosition;
            }
            else
            {
                return secondPosition;
            }
        }
        else
        {
            return firstPosition;
        }
    }
}
