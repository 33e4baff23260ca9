/*
 * Plays a pooled effect at a target. It pops an object from the pool named by m_pullName,
 * optionally parents it to the target, places it by the chosen orientation mode, and plays its
 * particle system with children if it has one. The pool lookup is cached on first access, which
 * Start forces.
 */
using UnityEngine;

public class ParticleProvider : MonoBehaviour {
	
	public string m_pullName;
	public bool m_isAttachToTarget;
	public OrientationType m_orientationType;
	public Vector3 m_position;
	public Vector3 m_rotation;
	Pull m_pull;
	
	public enum OrientationType {
		ZERO,
		LOCAL_PRESET,
		WORLD_TARGET,
		WORLD_TARGET_POSITION,
		WORLD_TARGET_POSITION_AND_OFFSET,
		WORLD_TARGET_POSITION_AND_OFFSET_TO_CAMERA
	}
	
	public Pull MyPull {
		get {
			if(m_pull == null) {
				m_pull = PullManager.Instance.GetPull(m_pullName);
			}
			return m_pull;
		}
	}
	
	void Start() {
		m_pull = MyPull;
	}
	
	public GameObject PlayToTarget(Transform target) {
		PulledObject pulledObject = MyPull.Pop();
		GameObject gobj = pulledObject.gameObject;
		if(m_isAttachToTarget) {
			gobj.transform.parent = target;
		}
		// ZERO and LOCAL_PRESET set local values, which are relative to the target only when the
		// object is attached to it.
		switch(m_orientationType) {
		case OrientationType.ZERO:
			gobj.transform.localPosition = Vector3.zero;
			gobj.transform.localRotation = Quaternion.identity;
			break;
		case OrientationType.LOCAL_PRESET:
			gobj.transform.localPosition = m_position;
			gobj.transform.localEulerAngles = m_rotation;
			break;
		case OrientationType.WORLD_TARGET:
			gobj.transform.position = target.position;
			gobj.transform.rotation = target.rotation;
			break;
		case OrientationType.WORLD_TARGET_POSITION:
			gobj.transform.position = target.position;
			break;
		case OrientationType.WORLD_TARGET_POSITION_AND_OFFSET:
			gobj.transform.position = target.position+m_position;
			break;
		// Places the object toward the main camera at a distance equal to m_position's length, so
		// m_position (0, 3, 4) puts it 5 units from the target.
		case OrientationType.WORLD_TARGET_POSITION_AND_OFFSET_TO_CAMERA:
			Vector3 vector = (Camera.main.transform.position - target.position).normalized;
			Vector3 offset = vector * m_position.magnitude;
			gobj.transform.position = target.position+offset;
			break;
		}
		ParticleSystem particle = gobj.GetComponent<ParticleSystem>();
		if(particle != null) {
			particle.Play(true);
		}
		return gobj;
	}
}
