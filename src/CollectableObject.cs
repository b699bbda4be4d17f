/*
 * Base pickup with a collected flag and an ID; Collect sets the flag and broadcasts the object to
 * any listening goal.
 */
using System;
using UnityEngine;

public class CollectableObject : MonoBehaviour
{
    public bool collected;
    public string collectID;

    public static event Action<CollectableObject> onCollected;

    protected virtual void Collect()
    {
        collected = true;
        onCollected?.Invoke(this);
    }

}
