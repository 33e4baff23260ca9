/*
 * An object pool. Objects waiting for reuse sit inactive under this transform in the unused list,
 * and Pop moves them to the active list and enables them. Push returns an object to the pool,
 * reparenting and disabling it, and Generate rebuilds the pool from scratch. When no unused object
 * is left, the parameterless Pop grows the pool by instantiating the prefab.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Pull : MonoBehaviour {
	
	public GameObject m_prefab;
	public string m_pullName;
	public int m_numCopies;
	public bool m_isGenerateOnAwake = true;
	
	[HideInInspector]
	public List<PulledObject> m_unusedOjects = new List<PulledObject>();
	[HideInInspector]
	public List<PulledObject> m_activeObjects = new List<PulledObject>();
	
	public string PullName {
		get {
			// Falls back to the GameObject's name when no pool name is set.
			if(m_pullName == string.Empty) {
				m_pullName = name;
			}
			return m_pullName;
		}
	}
	
	void Awake() {
		if(m_isGenerateOnAwake) {
			Generate(true);
		}
	}
	
	/// <summary>
	/// Takes the first unused object, or instantiates and adopts a new copy of the prefab when none
	/// is left.
	/// </summary>
	public PulledObject Pop() {
		PulledObject pulledObject = null;
		if(m_unusedOjects.Count == 0) {
			GameObject go = Instantiate(m_prefab);
			pulledObject = GetPulledObject(go);
			pulledObject.MyPull = this;
			pulledObject.transform.parent = transform;
		}
		else {
			pulledObject = m_unusedOjects[0];
		}
		pulledObject.gameObject.SetActive(true);
		m_unusedOjects.Remove(pulledObject);
		m_activeObjects.Add(pulledObject);		
		return pulledObject;
	}

	/// <summary>
	/// Unlike Pop(), returns null when the index is out of range instead of creating an object.
	/// </summary>
	public PulledObject Pop(int index)
	{
		if (m_unusedOjects.Count <= index)
		{
			return null;
		}
		PulledObject pulledObject = m_unusedOjects[index];
		pulledObject.gameObject.SetActive(true);
		m_unusedOjects.Remove(pulledObject);
		m_activeObjects.Add(pulledObject);		
		return pulledObject;
	}

	public void Push(GameObject go) {
		PulledObject pulledObject = GetPulledObject(go);
		Push(pulledObject);
	}
	
	/// <summary>
	/// Pushing an object that is already in the unused list only removes it from the active list.
	/// </summary>
	public void Push(PulledObject pulledObject) {
		m_activeObjects.Remove(pulledObject);
		if(!m_unusedOjects.Contains(pulledObject)) {
			m_unusedOjects.Add(pulledObject);
			Transform trans = pulledObject.transform;
			if(trans.parent != transform) {
				trans.parent = transform;
			}
			pulledObject.MyPull = this;
			pulledObject.gameObject.SetActive(false);
		}
	}
	
	public void PushAllObjects() {
		PulledObject[] activeObjects = m_activeObjects.ToArray();
		foreach(PulledObject pulledObject in activeObjects) {
			Push(pulledObject);
		}
	}

	/// <summary>
	/// Destroys all tracked objects and optionally adopts existing children. Then, if a prefab is
	/// set, it pushes m_numCopies new copies in as unused.
	/// </summary>
	public void Generate(bool addPulledObjectsInChildren = false) {
		Clear();
		if(addPulledObjectsInChildren) {
			FindPulledObjectsInChildren();
		}
		if(m_prefab != null) {
			for(int i = 0; i < m_numCopies; i ++) {
				GameObject go = Instantiate(m_prefab);
				Push(go);
			}
		}
	}

	public void FindPulledObjectsInChildren() {
		for(int i = 0; i < transform.childCount; i ++) {
			Transform trans = transform.GetChild(i);
			Push(trans.gameObject);
		}
	}

	public void Generate(int numCopies) {
		m_numCopies = numCopies;
		Generate();
	}
	
	/// <summary>
	/// Stops tracking the object without destroying it.
	/// </summary>
	public void Remove(PulledObject pulledObject) {
		m_activeObjects.Remove(pulledObject);
		m_unusedOjects.Remove(pulledObject);
	}
	
	public void Clear() {
		foreach(PulledObject pulledObject in m_activeObjects) {
			Destroy(pulledObject.gameObject);
		}
		m_activeObjects.Clear();
		foreach(PulledObject pulledObject in m_unusedOjects) {
			Destroy(pulledObject.gameObject);
		}
		m_unusedOjects.Clear();
	}
	
	/// <summary>
	/// Adds a PulledObject component when the object lacks one.
	/// </summary>
	PulledObject GetPulledObject(GameObject gobj) {
		PulledObject pulledObject = gobj.GetComponent<PulledObject>();
		if(pulledObject == null) {
			pulledObject = gobj.AddComponent<PulledObject>();
		}
		return pulledObject;
	}
}
