public class Tank : GameObjectBase
{
    public int m_health = 100;

    public string BulletParamName { get; set; }

    private bool m_isExploded;

    /// <summary>
    /// At 0 health or below the tank explodes, once; later damage does nothing.
    /// </summary>
    public void Damage(int damage, Tank attacker)
    {
        if (m_isExploded)
        {
            return;
        }

        m_health -= damage;

        if (m_health <= 0)
        {
            m_isExploded = true;
            TankManager.OnTankExploded(this);
        }
    }
}
