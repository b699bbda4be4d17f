/*
 * Fills the phone's goal slots for GameManager.Instance.selectedLevel, one slot for each goal in
 * order, and Clear hides every slot.
 */
using UnityEngine;
using TMPro;

public class PhoneGoalsDisplay : MonoBehaviour 
{
    private Level currentLevel;

    [SerializeField]
    private PhoneGoal[] phoneGoals;

    public void ShowGoals()
    {
        currentLevel = GameManager.Instance.selectedLevel;
        if(currentLevel == null)
        {
            return;
        }

        // The level must not have more goals than there are slots, or indexing phoneGoals fails;
        // slots past the goal count are left as they were.
        Goal[] goals = currentLevel.Goals;

        if(goals != null)
        for (int i = 0; i < goals.Length; i++) 
        {
            string goalDescription = "";

            // Completed goals are grey and struck through, the rest black; for example, a
            // completed "Grind the rail" becomes <color=#777777FF><s>Grind the rail</color></s>.
            if(GameManager.Instance.saver.IsGoalCompleted(goals[i], currentLevel.LevelID))
            {
                goalDescription += "<color=#777777FF>";
                goalDescription += "<s>";
            }
            else
            {
                goalDescription += "<color=#000000FF>";
            }

            goalDescription += goals[i].description;
            goalDescription += "</color>";

            if(GameManager.Instance.saver.IsGoalCompleted(goals[i], currentLevel.LevelID))
            {
                 goalDescription += "</s>";
            }

            phoneGoals[i].gameObject.SetActive(true);
            phoneGoals[i].SetGoalText(goalDescription);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < phoneGoals.Length; i++) 
        {
            phoneGoals[i].gameObject.SetActive(false);
        }
    }
}
