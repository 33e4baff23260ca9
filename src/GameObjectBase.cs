/*
 * Base for behaviours that hides Unity's component shortcuts behind lazily cached lookups. Each
 * property calls GetComponent, or base.transform, on its first read and then returns the stored
 * reference.
 */
using UnityEngine;

public class GameObjectBase : MonoBehaviour
{
	private Transform m_cachedTransform;

	public new Transform transform
	{
		get
		{
			// A missing or destroyed component compares equal to null under Unity's overloaded
			// operator, so the lookup is retried on each read until one exists.
			if (m_cachedTransform == null)
			{
				m_cachedTransform = base.transform;
			}

			return m_cachedTransform;
		}
	}

	private Renderer m_cachedRenderer;

	public new Renderer renderer
	{
		get
		{
			if (m_cachedRenderer == null)
			{
				m_cachedRenderer = GetComponent<Renderer>();
			}

			return m_cachedRenderer;
		}
	}

	private Collider m_cachedCollider;

	public new Collider collider
	{
		get
		{
			if (m_cachedCollider == null)
			{
				m_cachedCollider = GetComponent<Collider>();
			}

			return m_cachedCollider;
		}
	}

	private Animation m_cachedAnimation;

	public new Animation animation
	{
		get
		{
			if (m_cachedAnimation == null)
			{
				m_cachedAnimation = GetComponent<Animation>();
			}

			return m_cachedAnimation;
		}
	}

	private AudioSource m_cachedAudio;

	public new AudioSource audio
	{
		get
		{
			if (m_cachedAudio == null)
			{
				m_cachedAudio = GetComponent<AudioSource>();
			}

			return m_cachedAudio;
		}
	}

	private Rigidbody m_cachedRigidbody;

	public new Rigidbody rigidbody
	{
		get
		{
			if (m_cachedRigidbody == null)
			{
				m_cachedRigidbody = GetComponent<Rigidbody>();
			}

			return m_cachedRigidbody;
		}
	}
}
