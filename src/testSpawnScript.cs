using UnityEngine;

/// <summary>
/// Exposes a chance value that can be set in the Inspector.
/// </summary>
public class testSpawnScript : MonoBehaviour {

    
    public float chance;
	// Use this for initialization
	void Start () {
	
	}

    void OnEnable() {
    }
	
	// Update is called once per frame
	void Update () {
	
	}


}
