/*
 * Makes each tank collider that enters the trigger ignore collisions with this wall, and
 * deactivates bullets that enter it.
 */
using UnityEngine;
using System.Timers;

public class Wall : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider) 
	{
        if (collider.gameObject.layer == LayerMask.NameToLayer("Tank"))
        {
            Physics.IgnoreCollision(GetComponent<Collider>(), collider);
        }

        if (collider.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            collider.gameObject.SetActive(false);
        }
	}
}
