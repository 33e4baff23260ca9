/*
 * Plays pooled particles and a looping, fading sound while this object keeps touching colliders
 * tagged m_receiverTagName at a relative speed above 2. OnCollisionStay turns the component on and
 * stamps m_collisionTime. Update turns it off once a physics step passes with no such contact, and
 * OnDisable then clears the contact count and fades the sound out. PlaySound and StopSound fade
 * the volume with iTween over 0.2 and 0.4 seconds, and the clip stops only when the fade-out
 * completes.
 */
using UnityEngine;

public class CollisionEffector : MonoBehaviour
{
    public string m_pullName;

    public string m_receiverTagName;

    public float m_volume = 1;

    public AudioClip m_clip;

    public GameObject m_source;

    private AudioSource m_audio;

    private float m_particlePlayTime;

	private float m_collisionTime;

    private int m_colliderCount;

    private Pull m_pull;

    /// <summary>
    /// Looks the pool up by m_pullName on first use and keeps it.
    /// </summary>
    public Pull MyPull
    {
        get
        {
            if (m_pull == null)
            {
                m_pull = Singleton<PullManager>.Instance.GetPull(m_pullName);
            }

            return m_pull;
        }
    }

	private void Start()
	{
        m_pull = MyPull;

        if (m_source == null)
        {
            m_source = gameObject;
        }

        // The source is read from m_source, but if m_source has none, a new one is added to this
        // object instead.
        m_audio = m_source.GetComponent<AudioSource>();

        if (m_audio == null)
        {
            m_audio = gameObject.AddComponent<AudioSource>();
        }

        m_audio.playOnAwake = false;
        m_audio.clip = m_clip;
        m_audio.loop = true;
    }

	private void OnCollisionStay(Collision collision) 
	{
        var collider = collision.collider;

        if (collider.CompareTag(m_receiverTagName))
        {
            if (collision.relativeVelocity.magnitude > 2)
            {
                enabled = true;
                
                // Bursts are limited to one per 0.2 seconds, and the loop plays at most four
                // contacts because it breaks after index 3.
                if (Time.time - m_particlePlayTime > 0.2f)
                {
                    for (var i = 0; i < collision.contacts.Length; ++i)
                    {
                        ParticlePlay(collision.contacts[i].point);

                        if (i > 2)
                        {
                            break;
                        }
                    }
                }

                // The count rises on every fast stay callback, not once per collider; slow stays
                // lower it by one each, and the sound stops at zero.
                m_colliderCount++;
				m_collisionTime = Time.time;

                PlaySound();
            }
            else
            {
                if (m_colliderCount > 0)
				{
					m_colliderCount--;
				}

				if (m_colliderCount <= 0)
                {
                    StopSound();
                }
            }    
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        var collider = collision.collider;

        if (collider.CompareTag(m_receiverTagName))
        {
            m_colliderCount--;
            if (m_colliderCount <= 0)
            {
                m_colliderCount = 0;
                StopSound();
            }
        }
    }

	private void Update()
	{
		// Stay callbacks arrive every physics step, so a gap longer than fixedDeltaTime means
		// contact has ended.
		if (Time.time - m_collisionTime > Time.fixedDeltaTime)
		{
            enabled = false;
        }
	}

	private void OnDisable()
	{
        m_colliderCount = 0;

        StopSound();
    }

    public void ParticlePlay(Vector3 position)
    {
        var particle = MyPull.Pop().GetComponent<ParticleSystem>();
        particle.transform.position = position;
        particle.Play();

        m_particlePlayTime = Time.time;
    }

	private void PlaySound()
    {
        if (!m_audio.isPlaying)
        {
            // A fresh start begins silent so the tween below fades it in from zero.
            m_audio.volume = 0;
            Singleton<AudioController>.Instance.Play(m_audio);
        }

        iTween.AudioTo(gameObject, iTween.Hash(
            "audiosource", m_audio,
            "volume", m_volume,
            "time", 0.2f));
    }

    private void StopSound()
    {
        if (m_audio.isPlaying)
        {
			iTween.AudioTo(gameObject, iTween.Hash(
				"audiosource", m_audio,
                "volume", 0f,
				"time", 0.4f,
				"oncompletetarget", gameObject,
				"oncomplete", "OnStopSoundCompleted"));
        }
    }

    private void OnStopSoundCompleted()
    {
        m_audio.Stop();
    }
}
