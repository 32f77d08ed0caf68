/*
 * Destroys whatever object collides with this one and leaves this object in place.
 */
using UnityEngine;

public class DestroyOnEntry : MonoBehaviour {
	void OnCollisionEnter2D(Collision2D col)
	{
		Destroy(col.gameObject);
	}
}
