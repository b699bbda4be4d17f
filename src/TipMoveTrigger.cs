/*
 * Raises the static onTipMoveTrigger event whenever a collider carrying a MovementController
 * enters this trigger volume; TipsDisplay treats that as the Move condition.
 */
using UnityEngine;

public class TipMoveTrigger : MonoBehaviour
{
    public static event System.Action onTipMoveTrigger;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>() != null)
        {
            if(onTipMoveTrigger != null)
            {
                onTipMoveTrigger();
            }
        }
    }
}
