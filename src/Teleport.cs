using UnityEngine;

public class Teleport : MonoBehaviour {
    public Transform tp;
	// Use this for initialization
	void Start () {
	
	}
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "player")
        {
            // Keeps the player's current height and takes only x and z from the target, so a jump
            // carries through the gate.
            Vector3 pos = new Vector3(tp.position.x, other.gameObject.transform.position.y, tp.position.z);
            other.gameObject.transform.position = pos;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
