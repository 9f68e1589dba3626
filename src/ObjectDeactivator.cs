using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component changes no state.
/// </summary>
public class ObjectDeactivator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
