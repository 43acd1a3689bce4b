using UnityEngine;
using System.Collections;

public class BallBuyParticle : MonoBehaviour {
    public ParticleSystem pc;
	// Use this for initialization
	void Start () {
	
	}
    /// <summary>
    /// Plays the particle burst for five seconds, then stops it.
    /// </summary>
    IEnumerator startParticle()
    {
        pc.Play();
        yield return new WaitForSeconds(5);
        pc.Stop();    
    }
	// Update is called once per frame
	void Update () {
	
	}
}
