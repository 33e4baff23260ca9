using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps pools of unused bonus prefabs and free spawn points. Each live bonus takes one of each and
/// returns them when destroyed or when the next game starts, so two bonuses of a game never share
/// a prefab or a point.
/// </summary>
public class BonusManager : Singleton<BonusManager>
{
    public static Action<Bonus, Tank> OnPickUpBonus = (a, b) => { };

    public bool m_isActivateWhenAwake = true;

    public Timer m_dropTimer;

    private List<Bonus> m_bonuses = new List<Bonus>();

    private List<GameObject> m_bonusPrefabs = new List<GameObject>();

    private List<Transform> m_points = new List<Transform>();

	private void Awake()
	{
        m_dropTimer.OnElapsed = DropBonus;

        if (m_isActivateWhenAwake)
        {
            OnStartGame();
        }
        else
        {
            // While disabled, Update does not run and the drop timer does not advance.
            enabled = false;
        }

        var bonusPrefabs = Resources.LoadAll<GameObject>("Bonuses");
        m_bonusPrefabs.AddRange(bonusPrefabs);

        LevelManager.OnLoadLevel += OnLoadLevel;
        LevelManager.OnStartGame += OnStartGame;
        LevelManager.OnFinishGame += OnFinishGame;
    }

	private void Start()
	{
        // Drops at most one bonus here.
        if (m_bonuses.Count < 2)
        {
            DropBonus();
        }
    }

    private void Update()
    {
        m_dropTimer.Update(Time.deltaTime);
    }

	private void OnLoadLevel()
	{
        
    }

    private void OnStartGame()
    {
        // Bonuses left from the last game hide, and their prefabs and points go back now.
        HideAllBonuses();
        foreach (var bonus in m_bonuses.ToArray())
        {
            OnWillDestroy(bonus);
        }
        m_points.Clear();
        m_points.AddRange(LevelManager.instance.currentLevel.BonusPoints);

        m_bonuses.Clear();

        var playMode = LevelManager.instance.currentPlayMode;
        if (playMode == PlayMode.SINGLE_PLAYER)
        {
            // Holds back the daily bonus popup during a single-player game. OnFinishGame allows it
            // again.
            DailyBonus.IsCanShow = false;
            enabled = true;
            m_dropTimer.Reset();
        }
    }

    private void OnFinishGame()
    {
        DailyBonus.IsCanShow = true;

        enabled = false;

        HideAllBonuses();
    }

    /// <summary>
    /// Returns the bonus's prefab and point to the pools and unsubscribes.
    /// </summary>
    private void OnWillDestroy(Bonus bonus)
    {
        m_bonusPrefabs.Add(bonus.m_prefab);
        m_points.Add(bonus.m_point);
        bonus.OnWillDestroy -= OnWillDestroy;        
        m_bonuses.Remove(bonus);
    }

    private void DropBonus()
	{
		// Nothing is dropped while every point or every prefab is in use.
		if (m_points.Count == 0 || m_bonusPrefabs.Count == 0)
		{
			return;
		}

		var id = UnityEngine.Random.Range(0, m_bonusPrefabs.Count);
		var prefab = m_bonusPrefabs[id];
		var objectClone = Instantiate(prefab);
		objectClone.name = prefab.name;
		// Taken out of the pool until the bonus is destroyed.
		m_bonusPrefabs.RemoveAt(id);

        id = UnityEngine.Random.Range(0, m_points.Count);
        var point = m_points[id];
        objectClone.transform.position = point.position;
        m_points.RemoveAt(id);

		var bonus = objectClone.GetComponent<Bonus>();
		bonus.m_prefab = prefab;
		bonus.m_point = point;

		bonus.OnWillDestroy += OnWillDestroy;

		m_bonuses.Add(bonus);
	}

	private void HideAllBonuses()
	{
		// Hide only starts the animation. Removal from m_bonuses happens later in OnWillDestroy,
		// so the list is not changed during this loop.
		foreach (var bonus in m_bonuses)
		{
			bonus.Hide();
		}
	}
}
