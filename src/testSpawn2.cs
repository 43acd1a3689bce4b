/*
 * Makes the mesh of any cubeCoin-tagged collider entering this trigger visible; Start and Update
 * do nothing.
 */
using UnityEngine;

public class testSpawn2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider col) {

        if (col.gameObject.tag == "cubeCoin")
        {

            col.gameObject.GetComponent<MeshRenderer>().enabled = true;

        }

    }

	void Update () {
	
	}
}
