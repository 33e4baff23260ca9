/*
 * Finds every Pull in the scene once, on Awake or on the first lookup, and indexes them by pool
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PullManager : Singleton<PullManager> {
	
	bool m_initialised;
	Dictionary<string, Pull> m_pulls = new Dictionary<string, Pull>();
	
	void Awake() {
		Init();
	}
	
	void Init() {
		if(!m_initialised) {
			m_initialised = true;
			Pull[] pulls = FindObjectsOfType(typeof(Pull)) as Pull[];
			Fill(pulls);
		}
	}

	void Fill(Pull[] pulls) {
		foreach(Pull pull in pulls) {
			// Dictionary.Add throws when two pools share a name.
			m_pulls.Add(pull.PullName, pull);
		}
	}
	
	public void AddPull(Pull pull) {
		m_pulls.Add(pull.PullName, pull);
	}
	
	/// <summary>
	/// Logs a warning and returns null for an unknown name.
	/// </summary>
	public Pull GetPull(string name) {
		Init();
		try {
			return m_pulls[name];
		}
		catch {
			Debug.LogWarning("! Not find pull with name: " + name);
		}
		return null;
	}
	
	public void PullObjectsInAllPulls() {
		foreach(KeyValuePair<string, Pull> pair in m_pulls) {
			pair.Value.PushAllObjects();
		}
	}
}
