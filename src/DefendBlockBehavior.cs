/*
 * Runs the central block that absorbs enemies, grows and changes colour as Health rises, and ends
 * the game when Health reaches 200. Enemy collisions raise Health by one and drive the size,
 * colour, particle and music changes. Trigger contacts split or reveal enemies and toggle
 * PlaceObj.CanPlace for the player. GameOver runs as a coroutine that halts spawning and music,
 * waits, then calls GameController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DefendBlockBehavior : MonoBehaviour
{
	public Animator Animation;
	public int Health;
	public AudioClip BGRythmLoop;
	public AudioClip BGRythmLoopFast;
	public AudioSource ExplosionSound;
	public AudioSource AbsorbSound;
	public ParticleSystem ExplosionEffect;
	public ParticleSystem DamageOneEffect;
	public ParticleSystem DamageTwoEffect;
	private bool playingRythmOne;
	// Use this for initialization
	void Start()
	{
		// Fetching the Animator here replaces any Animator assigned in the Inspector.
		Animation = this.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Health is saved first so that the size and colour updates below run only when this
		// collision actually absorbed an enemy.
		int curHealth = Health;

		if (col.gameObject.tag.Contains("Enemy")) {
			AbsorbSound.Play();
			Health += 1;
			Destroy(col.gameObject);
		}

		if (curHealth != Health) {
			Color c = gameObject.GetComponent<SpriteRenderer>().color;
			// Each absorb adds exactly one, so these exact-value steps fire once as Health passes
			// 100, 175 and 200.
			if (Health == 100) {
				Animation.SetTrigger("IncreaseOne");
				this.GetComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
				GetComponent<CircleCollider2D>().radius = 2.2f;
			} else if (Health == 175) {
				Animation.SetTrigger("IncreaseTwo");
				this.GetComponent<BoxCollider2D>().size = new Vector2(2.8f, 2.8f);
				GetComponent<CircleCollider2D>().radius = 3.4f;
				DamageTwoEffect.Play();
				DamageOneEffect.Stop();
				gameObject.GetComponent<SpriteRenderer>().color = c;

				// playingRythmOne is set only when the slow loop was started in the 120 band, so
				// the fast loop and alarm start at most once after it.
				if (playingRythmOne) {
					SoundManager.instance.StopMusic();
					SoundManager.instance.PlayMusic(BGRythmLoopFast);
					SoundManager.instance.PlayAlarm();
					playingRythmOne = false;
				}
			} else if (Health == 200) {
				// Health moves past 200 here, and c keeps its zero alpha for the colour step
				// below, so the block stays invisible after exploding.
				Health = 201;
				//Explosion
				ParticleSystem explosion = Instantiate(ExplosionEffect, transform.position, Quaternion.identity);
				explosion.Play();
				ExplosionSound.Play();
				c.a = 0.0f;
				gameObject.GetComponent<SpriteRenderer>().color = c;
				StartCoroutine(GameOver());
			}

			// Bands are tested highest first, so each Health value takes one colour. For example,
			// 130 fails the 178 and 175 tests and takes the 120 band. Below 40 the colour is left
			// unchanged.
			if (Health >= 178) {
				c.r = 255.0f / 255.0f;
				c.g = 255.0f / 255.0f;
				c.b = 255.0f / 255.0f;
				gameObject.GetComponent<SpriteRenderer>().color = c;
			} else if (Health >= 175) {
				c.r = 255.0f / 255.0f;
				c.g = 0.0f;
				c.b = 0.0f;
				gameObject.GetComponent<SpriteRenderer>().color = c;
			} else if (Health >= 120) {
				//Start Pumping Rythm
				if (!SoundManager.instance.MusicSource.isPlaying) {
					SoundManager.instance.PlayMusic(BGRythmLoop);
					playingRythmOne = true;
				}
				
	
				c.r = 255.0f / 255.0f;
				c.g = 0.255f;
				c.b = 0.043f;

				// The first damage effect starts only on the absorb that lands exactly on 120.
				if (Health == 120) {
					DamageOneEffect.Play();
				}

				gameObject.GetComponent<SpriteRenderer>().color = c;

			} else if (Health >= 80) {
				c.r = 255.0f / 255.0f;
				c.g = 0.494f;
				c.b = 0.0f / 255.0f;
				gameObject.GetComponent<SpriteRenderer>().color = c;
			} else if (Health >= 40) {
				c.r = 0.78f;
				c.g = 255.0f / 255.0f;
				c.b = 0.0f / 255.0f;
				gameObject.GetComponent<SpriteRenderer>().color = c;
			} 
		
		}
		
		
	}

	/// <summary>
	/// Spawning and sound stop first, and the two-second wait lets the explosion play before
	/// GameController's GameOver runs. The block is destroyed only after that call.
	/// </summary>
	IEnumerator GameOver()
	{
		GameController.instance.StopSpawn = true;
		SoundManager.instance.KillAlarm();
		SoundManager.instance.MusicSource.Stop();
		yield return new WaitForSeconds(2.0f);
		GameController.instance.GameOver();
	
		Destroy(this.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag.Contains("Yellow")) {
			Destroy(col.gameObject);
			// Destroy is deferred to the end of the frame, so the destroyed enemy's position can
			// still be read here.
			GameController.instance.SpawnYelloEnemies(col.gameObject.transform.position);
		} else if (col.gameObject.tag.Contains("Purple")) {
			EnemyBehavior behavior = (EnemyBehavior)col.gameObject.GetComponent(typeof(EnemyBehavior));
			behavior.MakeVisible();
		}

		// Tags are matched by substring, so one tag can hit both a colour branch above and a size
		// branch here. A "-M" or "-L" enemy is replaced by SpawnMultiple with its colour and size.
		if (col.gameObject.tag.Contains("-M")) {
			Vector2 position = col.transform.position;
			EnemyColours colour = col.gameObject.GetComponent<EnemyBehavior>().EnemyColour;
			Destroy(col.gameObject);
			GameController.instance.SpawnMultiple(colour, position, EnemySize.Medium);
		} else if (col.gameObject.tag.Contains("-L")) {		
			Vector2 position = col.transform.position;
			EnemyColours colour = col.gameObject.GetComponent<EnemyBehavior>().EnemyColour;
			Destroy(col.gameObject);
			GameController.instance.SpawnMultiple(colour, position, EnemySize.Large);
		}


		// CanPlace stays false while the player overlaps this trigger and is set back to true in
		// OnTriggerExit2D.
		if (col.gameObject.CompareTag("Player")) {
			PlaceObj obj = (PlaceObj)col.gameObject.GetComponent(typeof(PlaceObj));
			obj.CanPlace = false;
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.CompareTag("Player")) {
			PlaceObj obj = (PlaceObj)col.gameObject.GetComponent(typeof(PlaceObj));
			obj.CanPlace = true;
		}
	}
}
