/*
 * Starts loading the scene at build index m_indexScene asynchronously, swallowing any exception.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour 
{	
	public int m_indexScene;

	private void Start()
	{
		try
		{
            Application.LoadLevelAsync(m_indexScene);
		}
		catch
		{
			
		}
	}

}
