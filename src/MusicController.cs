/*
 * Switches background music between a menu clip and an in-game clip as GUIManager reports entering
 * or leaving a game. FadeOut records the next clip and tweens the volume to zero. When that tween
 * completes, FadeIn swaps in the recorded clip and tweens back to full volume over half a second.
 */
using UnityEngine;

public class MusicController : Singleton<MusicController> 
{
	public AudioClip m_mainMenuClip;
	public AudioClip m_ingameClip;
	
	AudioClip m_nextClip;
	
	void Awake() 
	{
		GetComponent<AudioSource>().clip = m_mainMenuClip;
		
		GUIManager.OnEnterGame += OnEnterGame;
		GUIManager.OnExitGame += OnExitGame;
	}

	void OnEnable() 
	{ 
		FadeIn(true);
	}
	
	void OnDisable()
	{
		GetComponent<AudioSource>().Stop();
	}

	void FadeIn(bool resetVolume = false)
	{
		if (!enabled)
			return;
		
		if (m_nextClip != null)
		{
			GetComponent<AudioSource>().clip = m_nextClip;
			m_nextClip = null;
		}
			
		if (resetVolume)
			GetComponent<AudioSource>().volume = 0;
		
		if (!GetComponent<AudioSource>().isPlaying)
			GetComponent<AudioSource>().Play();
		
		iTween.Stop(gameObject);
		iTween.AudioTo(gameObject, iTween.Hash
                       (
			"audiosource", GetComponent<AudioSource>(), 
			"volume", 1.0f,
			"time", 0.5f
			));
	}
	
	void FadeOut(AudioClip nextClip = null)
	{
		// While the component is disabled, only the clip is recorded; the fade-in from the next
		// OnEnable applies it.
		m_nextClip = nextClip;
		
		if (enabled)
		{
			iTween.Stop(gameObject);
			iTween.AudioTo(gameObject, iTween.Hash
			               (
				"audiosource", GetComponent<AudioSource>(), 
				"volume", 0.0f,
				"time", 0.5f,
				"oncomplete", "OnCompleteFadeOut",
				"oncompletetarget", gameObject
				));
		}
	}
	
	void OnCompleteFadeOut()
	{
		// A fade-out with no next clip stays at zero volume instead of fading back in.
		if (m_nextClip != null)
			FadeIn(true);
	}
	
	void OnEnterGame()
	{
		FadeOut(m_ingameClip);
	}
	
	void OnExitGame()
	{
		FadeOut(m_mainMenuClip);
	}
}
