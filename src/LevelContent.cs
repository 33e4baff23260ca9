using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a level prefab: its number, where the wave goes, and the points and barriers of the level.
/// </summary>
public class LevelContent : MonoBehaviour
{
    /// <summary>
    /// 1-based level number.
    /// </summary>
    public int number;

    public GameObject tanks;

    public List<Tank> tankList = new List<Tank>();

    public Transform[] m_enemyPoints;

    public Transform m_playerPoint;

    public Transform[] m_bonusPoints;

    /// <summary>
    /// A blown mine deactivates its parent, which is one of these.
    /// </summary>
    public GameObject[] m_barriers;

    private int m_nextEnemyPoint;

    public Transform[] BonusPoints
    {
        get { return m_bonusPoints; }
    }

    /// <summary>
    /// Enemies take the points in turn, starting over after the last.
    /// </summary>
    public void RepositionEnemy(Transform enemy)
    {
        var point = m_enemyPoints[m_nextEnemyPoint % m_enemyPoints.Length];
        m_nextEnemyPoint++;
        enemy.position = point.position;
        enemy.rotation = point.rotation;
    }

    public void ResetPoints()
    {
        m_nextEnemyPoint = 0;
    }

    public void RepositionPlayer(GameObject player)
    {
        player.transform.position = m_playerPoint.position;
        player.transform.rotation = m_playerPoint.rotation;
    }

    public void ResetBarriers()
    {
        foreach (var barrier in m_barriers)
        {
            barrier.SetActive(true);
        }
    }

    public void ResetLevel()
    {
        ResetBarriers();
        ResetPoints();
    }
}
