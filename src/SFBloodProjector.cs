/*
 * Keeps its game object alive across scene loads once it has started.
 */
using UnityEngine;

public class SFBloodProjector : MonoBehaviour {
    public bool NotDestroy = true;

	void Start () 
    {
        DontDestroyOnLoad(this.gameObject);
	}
}
