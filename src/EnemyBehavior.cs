/*
 * Moves one enemy toward the world origin each physics step, with movement and look varying by
 * EnemyColour. When it hits a player, block trap, projectile or turret, it reports its death to
 * GameController and explodes. Most colours get a fresh constant push each step. Green pulses its
 * push strength, and LightGreen moves only while the player is moving. Purple fades near the
 * origin until MakeVisible is called, and Pink shrinks.
 */
using System;
using UnityEngine;

public class EnemyBehavior : MonoBehaviour 
{
	private Vector2 velocity;
	private Vector2 direction;
	public float Speed;
	float dist;
	public bool Split;
	public EnemyColours EnemyColour;
	public ParticleSystem ExplosionEffect;
	Rigidbody2D _rb;
	public AudioClip OnCollisionSound;
	private bool canDis = true;
	private int grnSwitch = 1;
	private float grnVScale = 1.0f;
	private float s = 1.0f;
	// Use this for initialization
	void Start()
	{
		Vector3 pos = this.transform.position;
		direction = (Vector3.zero - pos).normalized;

		_rb = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void FixedUpdate()
	{
		// Distance and direction are recomputed every step because the enemy moves. The direction
		// always points from the enemy toward (0, 0).
		dist = Vector2.Distance(transform.position, Vector2.zero);
		direction = (Vector3.zero - transform.position).normalized;

		if (EnemyColour != EnemyColours.Green && EnemyColour != EnemyColours.LightGreen) {
		    // Zeroing velocity before AddForce stops speed from building up across steps, so each
		    // step's motion comes from that step's force alone.
		    _rb.velocity = Vector2.zero;

		    Vector2 velocity = new Vector2(direction.x, direction.y) * Speed;
		    _rb.AddForce(velocity);
		}


		// Within 6 units, alpha falls by 0.2 per physics step, so from 1 it reaches roughly zero
		// after five steps. The >= 0 check then stops further fading.
		if (EnemyColour == EnemyColours.Purple && dist <= 6f && canDis) {
			if (GetComponent<SpriteRenderer>().color.a >= 0) {
				Color c = GetComponent<SpriteRenderer>().color;
				c.a -= 0.2f;
				GetComponent<SpriteRenderer>().color = c;
			}
		}

		if (EnemyColour == EnemyColours.Pink) {
			if(dist <= 5f)
			{
				// Within 5 units, scale shrinks by 0.1 per step while x is at least 0.5, so a size
				// of 1.0 ends near 0.4.
				if (transform.localScale.x >= 0.5f)
				{
					Vector2 curScale = transform.localScale;
					transform.localScale = new Vector3(curScale.x - 0.1f,curScale.y - 0.1f,1.0f);
				}
			}
		}

		// grnVScale swings between 0.1 and 1.5 in steps of 0.01 and scales the push strength.
		// Starting from 1.0, it first falls for about 90 steps, then rises toward 1.5.
		if (EnemyColour == EnemyColours.Green) {
			if(grnSwitch == 1)
			{
				grnVScale -= 0.01f;
				
				if(grnVScale <= 0.1f)
				{
					grnSwitch = 0;
				}
			}
			else if (grnSwitch == 0)
			{
				grnVScale += 0.01f;
				
				if(grnVScale >= 1.5f)
				{
					grnSwitch = 1;
				}				
			}
			
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			GetComponent<Rigidbody2D>().AddForce(new Vector2(direction.x * (Speed*grnVScale), direction.y * (Speed*grnVScale)));
			s += 0.1f;
		}
		
		if(EnemyColour == EnemyColours.LightGreen)
		{
			if(GameController.instance.PlayerMoving)
			{
				// A sleeping LightGreen enemy is woken and pushed once when the player moves.
				// Otherwise it is put to sleep, which stops it.
				if(GetComponent<Rigidbody2D>().IsSleeping())
				{
					GetComponent<Rigidbody2D>().WakeUp();
					GetComponent<Rigidbody2D>().AddForce(direction * Speed);
				}
			}
			else
			{
				GetComponent<Rigidbody2D>().Sleep();
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// The enemy's size is read from its own tag: "-M" is Medium, "-L" is Large, and any other
		// tag counts as Normal.
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "BlockTrap" || col.gameObject.CompareTag("Projectile") || col.gameObject.CompareTag("Turret")) {
			if (this.tag.Contains("-M")) {
				GameController.instance.EnemyKilled(EnemyColour, this.transform.position, EnemySize.Medium);
			} else if (this.tag.Contains("-L")) {
				GameController.instance.EnemyKilled(EnemyColour, this.transform.position, EnemySize.Large);
			} else {
				GameController.instance.EnemyKilled(EnemyColour, this.transform.position, EnemySize.Normal);
			}
			// Destroy inside KillWithExplosion is deferred, so the lines below still run and take
			// one Health from the trap or turret that was hit.
			KillWithExplosion();
			if (col.gameObject.tag == "BlockTrap") {
				col.gameObject.GetComponent<BlockTrapBehavior>().Health--;
			} else if (col.gameObject.CompareTag("Turret")) {
				col.gameObject.GetComponent<TurretBehavior>().Health--;
			}
			
		}
	}

	public void Kill()
	{
		Destroy(this.gameObject);
	}

	public void KillWithExplosion()
	{
		SoundManager.instance.PlaySingle(OnCollisionSound);
		ParticleSystem explosion = Instantiate(ExplosionEffect, transform.position, Quaternion.identity);
		// The explosion takes the sprite's current colour, including any alpha lost to a Purple
		// fade.
		explosion.startColor = GetComponent<SpriteRenderer>().color;
		explosion.Play();


		Kill();
	}
	
	/// <summary>
	/// Setting canDis to false stops the Purple fade in FixedUpdate for good before full alpha is
	/// restored.
	/// </summary>
	public void MakeVisible(){
		canDis = false;
		Color c = gameObject.GetComponent<SpriteRenderer>().color;
		c.a = 1;
		gameObject.GetComponent<SpriteRenderer>().color = c;
	}
}
