/*
 * Pools a fixed number of sub-coin copies under a parent placed out of sight at (-40,-40,0). When
 * the trigger touches a "cubeCoin", it hides that coin and moves the next pooled copy to its
 * position. OnTriggerStay then pulls sub-coins toward the magnet, and Reset sends them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Magnet : MonoBehaviour {

    public float Speed;
    public GameObject originalCubeCoin;

    private List<Transform> objs = new List<Transform>();
    public int count = 10;

    public ParticleSystem pc;
    private Transform parent;
    private int current;

    private Transform pcTr;
	// Use this for initialization
	void Start () {
        pcTr = pc.transform;
        GameObject newObj = new GameObject();
        newObj.name = "SubCoins";

        parent = newObj.transform;
        parent.position = new Vector3(-40, -40, 0);

        for (int i = 0; i < count; i++)
        {
            GameObject objCube = Instantiate(originalCubeCoin);
            objCube.transform.SetParent(parent);
            objCube.transform.localPosition = Vector3.zero;
            objCube.gameObject.tag = "subCoin";



            objs.Add(objCube.transform);
        }
	}

    public void MagnetParticle(Vector3 pos)
    {
        pc.transform.position = pos;
        StartCoroutine(particle());
    }

    /// <summary>
    /// Shows the particle burst for 0.2 seconds.
    /// </summary>
    IEnumerator particle()
    {
        pc.Play();
        yield return new WaitForSeconds(0.2f);
        pc.Stop();
    }

    public void GetSubCoin(Vector3 pos)
    {
        // Round robin: with count 10, the eleventh coin reuses the first copy and pulls it away
        // from wherever it was.
        if (current == objs.Count)
        {
            current = 0;
        }

        objs[current].position = pos;
        current++;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "cubeCoin")
        {
            col.gameObject.SetActive(false);
            GetSubCoin(col.gameObject.transform.position);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "subCoin")
        {
            float dist = Vector3.Distance(transform.position, other.transform.position);
            // The pull speed is 15/dist units per second, so at a distance of 3 a coin moves at 5
            // units per second and speeds up as it gets closer.
            Speed = (15 / dist) * Time.deltaTime;

            Transform otr = other.gameObject.transform;

            otr.position = Vector3.MoveTowards(otr.position, transform.position, Speed);
        }
    }

    /// <summary>
    /// A local position of zero puts every copy back at the hidden parent, and the pool index
    /// starts over.
    /// </summary>
    public void Reset()
    {
        pc.transform.position = new Vector3(-40, -40, 0);
        current = 0;
        foreach (Transform obj in objs)
        {
            obj.localPosition = Vector3.zero;
        }
    }
}
