using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One gap in a list. Its score is hidden until the save marks the gap completed.
/// </summary>
public class GapListItem : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI displayName;
    [SerializeField]
    TextMeshProUGUI score;

    //a colour if the gap is completed or not, if completed it shows the score
    bool completed;
    [SerializeField]
    Color completeColour;
    [SerializeField]
    Color incompleteColour;

    GapData gapData;

    /// <summary>
    /// Colours refresh on enable, since completion can change while the list is hidden.
    /// </summary>
    private void OnEnable()
    {
        //refresh
        if(gapData!=null)
        {
            RefreshColours();
        }
    }

    public void Initialize(GapData gap)
    {

        //check if the gap is completed or dont show the score

        displayName.text = gap.displayName;
        score.text = gap.score.ToString();
        gapData = gap;
        RefreshColours();
    }

    public void RefreshColours()
    {
        // Reads completion from save data, so the list matches the saved progress.
        completed = GameManager.Instance.saver.IsGapCompleted(gapData);

        //set the colours
        if (completed)
        {
            displayName.color = completeColour;

            score.text = gapData.score.ToString();
            score.color = completeColour;
        }
        //incomplete gaps have the display???
        else
        {
            displayName.color = incompleteColour;
            // Incomplete gaps hide their score, which replaces the value Initialize put there.
            score.text = "???";
            score.color = incompleteColour;
        }
    }
}
