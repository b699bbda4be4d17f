/*
 * Builds a rich-text goals list for the selected level and writes it to a TextMeshPro label, while
 * Clear empties it. Goals the save data marks completed are grey and struck through; the others
 * are white.
 */
using TMPro;
using UnityEngine;

public class GoalsDisplay : MonoBehaviour
{
    private Level currentLevel;

    [SerializeField] private TextMeshProUGUI goalsList;
    public void ShowGoals()
    {
        currentLevel = GameManager.Instance.selectedLevel;

        // With no level selected, the label keeps whatever text it had.
        if (currentLevel == null) { return; }

        string goals = "GOALS:";

        if (currentLevel.Goals != null)
        {

            foreach (Goal goal in currentLevel.Goals)
            {
                if (GameManager.Instance.saver.IsGoalCompleted(goal, currentLevel.LevelID))
                {
                    goals += "<color=#777777FF>"; //goal text color
                    goals += "<s>"; //strikethrough for already completed goals
                }
                else
                {
                    goals += "<color=#FFFFFFFF>"; //goal text color
                }

                // The line breaks sit inside the colour tag, so each description follows a blank
                // line.
                goals += "\n \n" + goal.description;

                goals += "</color>";

                // Asks the save data a second time to decide whether the strikethrough opened
                // above needs closing.
                if (GameManager.Instance.saver.IsGoalCompleted(goal, currentLevel.LevelID))
                {
                    goals += "</s>"; //strikethrough for already completed goals
                }
            }
        }

        goalsList.text = goals;
    }
    public void Clear()
    {
        goalsList.text = "";
    }
}
