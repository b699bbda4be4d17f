/*
 * Dispenses a drink when a wall-plant trigger with the matching ID fires. The sound plays at once;
 * after dispenseTime seconds the drink prefab is instantiated at dispenseTransform and bumped
 * along dispenseDirection's forward axis. The machine listens to WallplantTrigger.onTriggered only
 * while enabled. Each trigger starts its own coroutine, so quick repeated triggers give
 * overlapping dispenses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SplurtMachine : MonoBehaviour
{
    [SerializeField] private string machineID;

    [SerializeField] private Transform dispenseTransform;
    [SerializeField] private Transform dispenseDirection;
    [SerializeField] private float dispenseSpeed;
    [SerializeField] private GameObject drink;
    /// <summary>
    /// Default gap of 1.6 seconds between the trigger sound and the drink appearing.
    /// </summary>
    [SerializeField] private float dispenseTime = 1.6f;

    private SingleSFX sfx;

    private void Awake()
    {
        sfx = GetComponent<SingleSFX>();
    }

    private void OnEnable()
    {
        WallplantTrigger.onTriggered += OnWalltapTriggered;
    }

    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= OnWalltapTriggered;
    }

    private IEnumerator DispenseDrink()
    {
        // WaitForSeconds runs on scaled time, so the delay stretches when Time.timeScale is
        // lowered.
        yield return new WaitForSeconds(dispenseTime);

        // Spawn splurt can
        Bumpable splurtCan = Instantiate(drink, dispenseTransform.position, dispenseTransform.rotation).GetComponent<Bumpable>();
        // A prefab without a Bumpable still spawns but gets no push.
        if (splurtCan != null)
        {
            splurtCan.DoBump(dispenseDirection.forward * dispenseSpeed);
        }

        yield return null;
    }

    private void OnWalltapTriggered(string triggerID)
    {
        if (triggerID == machineID)
        {
            sfx.PlaySound();
            StartCoroutine(DispenseDrink());
        }
    }
}
