/*
 * Plays a random sound when anything enters the trigger, provided a collectable reference is
 * assigned.
 */
using UnityEngine;

public class TutorialCollectableSFXTrigger : MonoBehaviour
{
    [SerializeField] private CollectableFloating collectable;

    [SerializeField] private RandomSFX sfx;

    private void OnTriggerEnter(Collider other)
    {
        if(collectable != null)
        {
            sfx?.PlaySFX();
        }
    }
}
