/*
 * Moves a projectile along one of four axis directions and destroys it when its lifetime runs out
 * or it hits anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletBehavior : MonoBehaviour
{
	public int Direction;
	public float speed;
	//up:2
	//left:3
	//right:1
	//Down:4
	public float LifeTime;
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// LifeTime counts down in seconds of frame time, so the bullet is removed once that many
		// seconds have passed.
		LifeTime -= Time.deltaTime;
		if (LifeTime <= 0) {
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Direction codes map to 1 = right, 2 = up and 3 = left; any other value, including 4, fires
	/// downward. The force is applied once, so later motion depends on the Rigidbody2D alone.
	/// </summary>
	public void Fire(int direction)
	{
		Direction = direction;
		Vector2 GoTo;

		if (Direction == 1) {
			GoTo = new Vector2(1.0f, 0.0f);
		} else if (Direction == 2) {
			GoTo = new Vector2(0.0f, 1.0f);
		} else if (Direction == 3) {
			GoTo = new Vector2(-1.0f, 0.0f);
		} else {
			GoTo = new Vector2(0.0f, -1.0f);
		}

		this.gameObject.GetComponent<Rigidbody2D>().AddForce(GoTo * speed);
	}

	public void OnCollisionEnter2D(Collision2D col)
	{
		Destroy(this.gameObject);
	}
}
