/*
 * A pickup that hides after m_liveTime seconds or when a player tank touches it. Hiding turns the
 * collider off and plays the Hide animation; when OnEndHideAnimation then runs, it raises
 * OnWillDestroy so the owner can take back its prefab and point, then destroys the object. Collect
 * also reports the pickup through BonusManager.OnPickUpBonus and InventoryController.OnPickUpItem.
 */
using UnityEngine;
using System;

public class Bonus : MonoBehaviour
{
    public RangeInt m_dropRange;

    public float m_liveTime;

    [HideInInspector]
    public GameObject m_prefab;

    [HideInInspector]
    public Transform m_point;

    public Action<Bonus> OnWillDestroy = a => { };

    private bool m_isCollected;

	private bool m_isHiding;

    private Animator m_animator;

	private int m_tankLayer;

	private void Awake()
	{
		m_animator = GetComponent<Animator>();

		m_tankLayer = LayerMask.NameToLayer("Tank");

        // Scheduled once per object here in Awake, not again in OnEnable.
        Invoke("Hide", m_liveTime);
    }

    private void OnEnable()
    {
        Reset();
    }

    private void OnTriggerEnter(Collider collider)
	{
        if (collider.gameObject.layer == m_tankLayer)
        {
            // The tank collider sits on a child, so the tag and the Tank component are read from
            // its parent.
            var tankTransfrom = collider.transform.parent;

			if (tankTransfrom.CompareTag("PlayerTank"))
			{
				var tank = tankTransfrom.GetComponent<Tank>();
				Collect(tank);
			}
        }
	}

    private void OnEndHideAnimation()
    {
		if (m_isHiding)
		{
            OnWillDestroy(this);
			Destroy(gameObject);
		}
    }

	public virtual void Collect(Tank tank)
	{
        m_isCollected = true;
        
        Hide();

		BonusManager.OnPickUpBonus(this, tank);
        InventoryController.OnPickUpItem(name);
    }

    public void Reset()
	{
        m_isCollected = false;
        m_isHiding = false;
        GetComponent<Collider>().enabled = true;
    }

	public void Hide()
	{
        GetComponent<Collider>().enabled = false;

        //Play animation
        m_animator.Play("Hide");
        m_isHiding = true;
    }
}
