/*
 * Shows exactly one of two labels for a boolean option: the on label when the value is true, the
 * off label otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleableOption : MonoBehaviour
{
    [SerializeField] private Text onLabel;
    [SerializeField] private Text offLabel;

    public void ToggleOptionDisplay(bool toggleValue)
    {
        if(toggleValue)
        {
            onLabel.gameObject.SetActive(true);
            offLabel.gameObject.SetActive(false);
        }
        else
        {
            onLabel.gameObject.SetActive(false);
            offLabel.gameObject.SetActive(true);
        }
    }
}
