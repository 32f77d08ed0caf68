using UnityEngine;

public class DestroyWhenDone : MonoBehaviour {
		// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
		// Lets a spawned effect remove itself once every particle has finished, so effects do not
		// pile up.
		if (GetComponent<ParticleSystem>().isStopped) {
			Destroy(this.gameObject);
		}
	}
}
