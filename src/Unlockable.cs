/*
 * Reward bundle, such as a message attachment. Unlock clears the saved lock flag on each listed
 * rider, looked up by riderID, and has the saver mark each listed cheat unlocked; null arrays and
 * null entries are skipped.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Unlockable", menuName = "Unlockable",order = 51)]
public class Unlockable : ScriptableObject
{
    [SerializeField]
    public string congratsMessage;
    [SerializeField]
    public CharacterData[] riders;
    [SerializeField]
    public CheatData[] cheats;


    public void Unlock()
    {
        if (riders != null)
            foreach (CharacterData c in riders)
                if (c != null)
                    GameManager.Instance.saver.CurrentGameData.riders[c.riderID].riderLocked = false;

        if (cheats != null)
            foreach (CheatData c in cheats)
                if (c != null)
                    GameManager.Instance.saver.SetCheatUnlocked(c);
    }
}
