/*
 * Fires four projectiles, right, up, left and down, every TimeBetweenFire seconds, and destroys
 * itself with a particle effect once Health is zero or below.
 */
using UnityEngine;

public class TurretBehavior : MonoBehaviour {

    public int Health;
    public GameObject projectile;
    public float TimeBetweenFire;
    public ParticleSystem DestroyEffect;

    private float _fireTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        _fireTime += Time.deltaTime;

        // Fire Projectiles
        if (_fireTime >= TimeBetweenFire)
        {
            _fireTime = 0;
            // Right
            fire(1, new Vector2(0.3f, 0));
            // UP
            fire(2, new Vector2(0, 0.3f));
            // Left
            fire(3, new Vector2(-0.3f, 0));
            // Down
            fire(4, new Vector2(0, -0.3f));
        }

        // Check Health
        if (Health <= 0)
        {
            // Instantiate Effect
            ParticleSystem temp = Instantiate(DestroyEffect, transform.position, Quaternion.identity);
            temp.Play();

            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Spawns the projectile 0.3 units out along the direction and passes its code (1 right, 2 up,
    /// 3 left, 4 down) to BulletBehavior; every shot restarts the turret sound.
    /// </summary>
    void fire(int direction, Vector3 offset)
    {
        // SFX
        SoundManager.instance.PlayTurretFire();

        GameObject bulle = Instantiate(projectile, transform.position + offset, Quaternion.identity);
        bulle.gameObject.GetComponent<BulletBehavior>().Fire(direction);
    }

}
