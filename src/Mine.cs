/*
 * A mine that blows up when a tank or a bullet enters its trigger. A tank that enters takes 80
 * damage at once and is remembered; a bullet is deactivated. Explode acts once per enabled life:
 * it spawns the particle prefab, plays the boom clip through the main camera's AudioSource and
 * deactivates the parent object. It also schedules CheckDamageRadius 0.16 seconds later, which
 * deals 40 damage to other tanks within 7 units and explodes any Mine found on the barrier layer,
 * so mines can set each other off.
 */
using UnityEngine;
using System.Timers;
using System.Collections.Generic;

public class Mine : MonoBehaviour
{
    public CapsuleCollider capsule;

    public GameObject particlePrefab;

    public AudioClip boom;

	private int bulletLayer;

    private int barrierLayer;

    private Collider m_contactedTank;

    private LayerMask m_explodeMask;

    private bool m_isExploded;

    private List<GameObject> toDelete = new List<GameObject>();

	private void Awake()
    {
        Utils.SetStatic(gameObject, false);

		bulletLayer = LayerMask.NameToLayer("Bullet");
        barrierLayer = LayerMask.NameToLayer("Barrier");

        // The overlap mask covers only the Tank and Barrier layers, so the radius check finds tank
        // and barrier-layer colliders.
        var tankLayerMask = 1 << LayerMask.NameToLayer("Tank");
        var barrierLayerMask = 1 << barrierLayer;
        m_explodeMask = tankLayerMask | barrierLayerMask;

        m_isExploded = false;
    }

    private void OnEnable()
    {
        // Drops a radius check queued before the mine was disabled, so a re-enabled mine starts
        // unexploded with nothing pending and no remembered tank.
        CancelInvoke("CheckDamageRadius");

        m_isExploded = false;
        m_contactedTank = null;
    }

    private void OnDisable()
    {
        
    }

    private void Destroy()
    {
        Instantiate(particlePrefab, transform.position, Quaternion.identity);

        Camera.main.GetComponent<AudioSource>().clip = boom;
        Singleton<AudioController>.Instance.Play(Camera.main.GetComponent<AudioSource>());

        gameObject.transform.parent.gameObject.SetActive(false);

    }

    private void OnTriggerExit(Collider collider)
    {
    }

	private void OnTriggerEnter(Collider collider) 
	{
        var collisionObj = collider.gameObject;
        
        if (collisionObj.layer == Singleton<TankManager>.Instance.TankLayer)
        {
            collisionObj.transform.parent.gameObject.GetComponent<Tank>().Damage(80, null);
            // Remembered so the radius check does not damage this tank a second time.
            m_contactedTank = collider;
            Explode();
        }
        else if (collisionObj.layer == bulletLayer)
        {
            collisionObj.SetActive(false);
            Explode();
        }
    }

    private void OnTriggerStay(Collider collider)
    {
    }

    public void Explode()
    {
        if (m_isExploded)
        {
            return;
        }

        // This is the class's own Destroy, not Object.Destroy; it deactivates the parent rather
        // than destroying anything.
        Destroy();

        // Set before the delayed check, so mines that set each other off return early instead of
        // exploding twice.
        m_isExploded = true;
        Invoke("CheckDamageRadius", 0.16f);
    }

    private void CheckDamageRadius()
    {
        var colliders = Physics.OverlapSphere(transform.position, 7, m_explodeMask);

        foreach (var collider in colliders)
        {
            var layer = collider.gameObject.layer;

            if (layer == Singleton<TankManager>.Instance.TankLayer)
            {
                if (!collider.Equals(m_contactedTank))
                {
                    collider.transform.parent.gameObject.GetComponent<Tank>().Damage(40, null);
                }   
            }
            else if (layer == barrierLayer)
            {
                // Skips this mine's own collider if it lies on the barrier layer.
                if (!GetComponent<Collider>().Equals(collider))
                {
                    var mine = collider.GetComponent<Mine>();

                    if (mine != null)
                    {
                        mine.Explode();
                    }
                }
            }
        }
    }
}
