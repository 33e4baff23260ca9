/*
 * Click handler that raises level selection and loads the level named by this object.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {
	public void OnClick()
	{
		Debug.Log("ONCLICK");
		GUIManager.OnSelectLevel();
		string currentLevel = gameObject.name;
		LevelManager.instance.LoadLevel(currentLevel);
	}
}
