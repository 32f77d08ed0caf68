using UnityEngine;
using UnityEngine.UI;

public class BlockTrapBehavior : MonoBehaviour
{
	public ParticleSystem DestroyEffect;
	public int Health = 10;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		// Checked every frame, so trap destruction happens on the frame after an enemy hit brings
		// Health to zero or below.
		if (Health <= 0) {
			ParticleSystem explosion = Instantiate(DestroyEffect, transform.position, Quaternion.identity);
			explosion.Play();
			Destroy(gameObject);
		}
	}
}
