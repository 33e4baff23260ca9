/*
 * Plays pooled particle effects when a bonus is picked up and when a tank goes underground. Each
 * handler pops an instance from its Pull, positions and starts it through PlayFromPull, then
 * adjusts the returned transform.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour 
{
	public Pull m_pickUpBonusPull;
	public Pull m_tankSmokePull;
	
	
	void Awake()
	{
		BonusManager.OnPickUpBonus += OnPickUpBonus;
		TankManager.OnTankWillMoveUnderground += OnTankWillMoveUnderground;
	}
	
	void OnPickUpBonus(Bonus bonus, Tank tank)
	{
		Transform pickUp = PlayFromPull(m_pickUpBonusPull, bonus.transform.position, Quaternion.identity);
		// Shifts the effect 2 units along the line toward the main camera.
		pickUp.position = OffsetToCamera(pickUp.position, 2);
	}

	Transform PlayFromPull(Pull pull, Vector3 position, Quaternion rotation)
	{
		PulledObject p = pull.Pop();
		Transform t = p.transform;
		t.position = position;
		t.rotation = rotation;
		p.GetComponent<ParticleSystem>().Play();
		return t;
	}
	
	Vector3 OffsetToCamera(Vector3 position, float lenght)
	{
		Vector3 offset = (Camera.main.transform.position - position).normalized;
		return position + offset * lenght;
	}
	
	void OnTankWillMoveUnderground(Tank tank)
	{
		Vector3 position = tank.transform.position;
		Transform smoke = PlayFromPull(m_tankSmokePull, position, tank.transform.rotation);
		// Lifts the smoke 1.5 units along its up axis, which is set from the tank's rotation.
		smoke.position += smoke.up * 1.5f;
	}
}
