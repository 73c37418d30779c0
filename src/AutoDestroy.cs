using UnityEngine;

public class AutoDestroy : MonoBehaviour {
    //after this seconds, this gameobject will be destroyed
    public float delayTime = 2.0f;

	// Use this for initialization
	void Start () {
        // The timer starts at Start, not at instantiation; delayTime is in seconds.
        Destroy(gameObject, delayTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
