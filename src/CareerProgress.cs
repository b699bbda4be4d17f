/*
 * Writes the career completion from the save system into this object's text, rounded to a whole
 * number, so 42.6 shows as "43% complete".
 */
using TMPro;
using UnityEngine;


public class CareerProgress : MonoBehaviour
{
	TextMeshProUGUI progressLabel;

	public void UpdateProgressLabel()
	{
		progressLabel = GetComponent<TextMeshProUGUI>();
		if(progressLabel != null)
		{
			float completionPercent = GameManager.Instance.saver.GetCareerCompletion();
            string percentComplete = completionPercent.ToString("0") + "%" + " complete";
			progressLabel.text = percentComplete;
		}
	}
}
