/*
 * Loads every CheatData asset from the Resources Cheats folder into allCheats, keyed by Id, and
 * keeps the list of enabled cheats. Each CheatData has an effects object whose ICheatEffect
 * components do the actual work. When the player is spawned or a rider is shown, the effects of
 * every enabled cheat are applied again. ToggleCheat applies a newly enabled cheat or disables one
 * being turned off, and the Applied flag on each effect marks which effects are active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CheatController : MonoBehaviour
{
    private const string CHEATS_PATH = "Cheats";

    public static event Action onCheatEnabled;

    public Dictionary<int, CheatData> allCheats;
    [SerializeField]
    public List<CheatData> enabledCheats;


    void OnEnable()
    {
        GameManager.onInstantiatePlayer += ApplyCheats;
        RiderSelectScreen.onDisplayCharacter += ApplyCheats;
    }

    void OnDisable()
    {
        GameManager.onInstantiatePlayer -= ApplyCheats;
        RiderSelectScreen.onDisplayCharacter -= ApplyCheats;
    }

    void Awake()
    {
        LoadCheatResources();
    }

    private void LoadCheatResources()
    {
        CheatData[] cheats = Resources.LoadAll<CheatData>(CHEATS_PATH);
        allCheats = new Dictionary<int, CheatData>();
        foreach (CheatData cheat in cheats)
        {
            // Dictionary.Add throws if two assets share an Id.
            allCheats.Add(cheat.Id, cheat);
        }
    }

    /// <summary>
    /// Runs from the player-spawn and rider-display events and reapplies every effect regardless of
    /// its Applied flag.
    /// </summary>
    private void ApplyCheats()
    {
        for (int i = 0; i < enabledCheats.Count; i++)
        {
            ICheatEffect[] cheatEffects = enabledCheats[i].effects.GetComponents<ICheatEffect>();
            if (cheatEffects.Length > 0)
            {
                for (int j = 0; j < cheatEffects.Length; j++)
                {
                    cheatEffects[j].ApplyCheat();
                    cheatEffects[j].Applied = true;
                }
            }
        }
    }

    /// <summary>
    /// Applies only effects whose Applied flag is false, so cheats that are already active are not
    /// applied twice.
    /// </summary>
    private void ApplyToggledCheats()
    {
        for (int i = 0; i < enabledCheats.Count; i++)
        {
            ICheatEffect[] cheatEffects = enabledCheats[i].effects.GetComponents<ICheatEffect>();
            if (cheatEffects.Length > 0)
            {
                for (int j = 0; j < cheatEffects.Length; j++)
                {
                    if (cheatEffects[j].Applied != true)
                    {
                        cheatEffects[j].ApplyCheat();
                        cheatEffects[j].Applied = true;
                    }
                }
            }
        }
    }

    public void ToggleCheat(CheatData cheatToToggle)
    {
        if (enabledCheats.Contains(cheatToToggle) == false)
        {
            ICheatEffect[] cheatEffects = cheatToToggle.effects.GetComponents<ICheatEffect>();
            if (cheatEffects.Length > 0)
            {
                for (int i = 0; i < cheatEffects.Length; i++)
                {
                    // Clearing the flags first makes ApplyToggledCheats apply this cheat's effects
                    // even if they were left marked as applied.
                    cheatEffects[i].Applied = false;
                }
            }

            enabledCheats.Add(cheatToToggle);

            ApplyToggledCheats();

            if (onCheatEnabled != null)
            {
                onCheatEnabled();
            }
        }
        else
        {
            // Each effect is disabled and unmarked before the cheat leaves the list.
            foreach (CheatData data in enabledCheats)
            {
                if (data == cheatToToggle)
                {
                    ICheatEffect[] cheatEffects = data.effects.GetComponents<ICheatEffect>();
                    if (cheatEffects.Length > 0)
                    {
                        for (int i = 0; i < cheatEffects.Length; i++)
                        {
                            cheatEffects[i].DisableCheat();
                            cheatEffects[i].Applied = false;
                        }
                    }
                }
            }
            enabledCheats.Remove(cheatToToggle);
        }
    }

    public void Unlock(CheatData cheat)
    {
    }
}
