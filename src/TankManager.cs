/*
 * Scene singleton holding static tank event hooks, which are empty until assigned, plus the "Tank"
 * layer index, looked up on every read.
 */
using UnityEngine;
using System;

public class TankManager : Singleton<TankManager>
{
    public static Action OnTankDidShoot = () => { };

    public static Action<Tank> OnTankExploded = a => { };

    public static Action<Tank> OnTankWillMoveUnderground = a => { };

    public int TankLayer
    {
        get { return LayerMask.NameToLayer("Tank"); }
    }
}
