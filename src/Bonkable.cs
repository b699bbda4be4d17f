/*
 * Each time Bonk is called, a random sound plays from the required RandomSFX.
 */
using UnityEngine;

[RequireComponent(typeof(RandomSFX))]
public class Bonkable : MonoBehaviour
{
    RandomSFX sfx;

    void Awake()
    {
        sfx = GetComponent<RandomSFX>();
    }

    public void Bonk()
    {
        if (sfx != null)
        {
            sfx.PlaySFX();
        }
    }
}
