/*
 * While enabled, listens for completed goals. When a goal's ID equals the assigned character's
 * rider ID, that rider's locked flag is cleared in the current save data.
 */
using UnityEngine;

public class CharacterUnlocker : MonoBehaviour
{
    [SerializeField] private CharacterData character;
    [SerializeField] private string characterID;
    

    void OnEnable(){
        Goal.onComplete +=  UnlockCharacter;
    }

    void OnDisable(){
        Goal.onComplete -= UnlockCharacter;
    }

    void UnlockCharacter(Goal goal){
        // The same riderID both matches the goal and indexes the riders collection.
        if(goal.goalID == character.riderID){
            GameManager.Instance.saver.CurrentGameData.riders[character.riderID].riderLocked = false;
        }
    }
}
