/*
 * Plays a pitch-varied shot or explosion sound from an object pool whenever TankManager reports a
 * tank shooting or exploding. Disabling the component silences these sounds and Play calls.
 */
using UnityEngine;

public class AudioController : Singleton<AudioController> {

    public Pull m_audioShotPull;
    public Pull m_audioTankExplosionPull;

	void Start () {
        TankManager.OnTankDidShoot += OnTankDidShoot;
        TankManager.OnTankExploded += OnTankExploded;
	}

	void Update () {

	}

    private void OnTankDidShoot() {
        PlayFromPull(m_audioShotPull);
    }

    private void OnTankExploded(Tank tank) {
        PlayFromPull(m_audioTankExplosionPull);
    }

    private void PlayFromPull(Pull pull) {
        if (this.enabled) {
            PulledObject audioObject = pull.Pop();
            // A random pitch between 0.85 and 1.15 keeps repeated sounds from being identical.
            audioObject.GetComponent<AudioSource>().pitch = Random.Range(0.85f, 1.15f);
            audioObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play(AudioSource source) {
        if (this.enabled) {
            source.Play();
        }
    }
}
