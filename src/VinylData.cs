using UnityEngine;
using MoreMountains.CorgiEngine;

//this class contains the data for the different music disk.
public class VinylData : MonoBehaviour {
    /// <summary>
    /// Holds the data for one music disk; it has no behaviour of its own.
    /// </summary>
    public string songTitle;
    public MoreMountains.CorgiEngine.LEVEL level;
    public string playerPrefsID;

    public AudioClip songAudioClip;

}
