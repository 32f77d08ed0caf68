/*
 * Keeps one audio manager alive across scene loads and offers methods that play or stop clips on
 * its assigned sources. Clicks, single clips and random picks all share SfxSource, so a new one
 * cuts off whatever it was playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioSource SfxSource;
    public AudioSource MusicSource;
    public AudioSource AlarmSound;
    public AudioSource TurretFire;
    public AudioSource PlaceSound;
    public AudioClip ClickSound;


    public static SoundManager instance = null;

	// Use this for initialization
	private void Awake () {

        // The first instance is kept and survives scene loads; a duplicate destroys its own
        // object.
        if (instance == null)
        {
            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
	}
	

    public void PlaySingle(AudioClip clip)
    {
        SfxSource.clip = clip;
        SfxSource.Play();
    }

    public void RandomizeSfx(params AudioClip[] clips)
    {
        // The exclusive maximum allows every index; at least one clip is needed, since an empty
        // call reads clips[0].
        int randomIndex = Random.Range(0, clips.Length);

        SfxSource.clip = clips[randomIndex];
        SfxSource.Play();
    }

    public void PlayClick()
    {
        SfxSource.clip = ClickSound;
        SfxSource.Play();
    }


    public void PlayPlaceSound()
    {
        PlaceSound.Play();
    }

    public void PlayMusic(AudioClip loop)
    {
        MusicSource.clip = loop;
        MusicSource.Play();
    }

    public void StopMusic()
    {
        MusicSource.Stop();
    }

    public void PlayAlarm()
    {
        AlarmSound.Play();
    }

    public void KillAlarm()
    {
        AlarmSound.Stop();
    }

    public void PlayTurretFire()
    {
        TurretFire.Play();
    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
