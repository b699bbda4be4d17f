/*
 * A collectable goal that, when completed, also raises onWifiCollected with its clipID after the
 * base goal events.
 */
using System;
using UnityEngine;

public class WifiGoal : CollectableGoal
{
    public static event Action<int> onWifiCollected;

    [SerializeField] private int clipID;
    public override void Complete()
    {
        base.Complete();

        onWifiCollected.Invoke(clipID);
    }
}
