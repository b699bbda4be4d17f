/*
 * Recolours each letter to show which letters of a LetterGoal have been collected, then fires the
 * collect animation.
 */
using UnityEngine;
using TMPro;

public class LetterDisplay : MonoBehaviour
{
    [SerializeField] Transform dispPosIn;
    [SerializeField] Transform dispPosOut;

    [SerializeField] float slideTime;
    [SerializeField] float waitTime;

    [SerializeField] Color activeColor;
    [SerializeField] Color inactiveColor;

    [SerializeField] Animator anims;

    [SerializeField] TextMeshProUGUI[] letters;

    Coroutine activeCoroutine;

    public void UpdateUI(LetterGoal goal)
    {
        // Loops over the goal's flags, so letters needs at least as many entries. For example,
        // flags true, false, true colour letters 0 and 2 active and letter 1 inactive.
        for (int i = 0; i < goal.lettersCollected.Length; i++)
        {
            if (goal.lettersCollected[i])
            {
                letters[i].color = activeColor;
            }
            else
            {
                letters[i].color = inactiveColor;
            }
        }

        anims.SetTrigger("collect");
    }
}
