/*
 * Runs an idle countdown that restarts on any button press and shows a countdown text once under
 * 21 seconds remain. When it expires, it destroys the registered persistent objects and loads the
 * "_preload" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class DemoResetter : MonoBehaviour
{
	[SerializeField] private float demoTimer;
	[SerializeField] private TMP_Text demoResetText;

	private Coroutine timerCoroutine;
	private bool timerRunning = false;

	private List<GameObject> ddolObjects;

	public void StartTimer()
	{
		// A demoTimer of zero or less means the countdown never starts, and the running flag stops
		// a second coroutine from starting.
		if(!timerRunning && demoTimer > 0f) {
			timerCoroutine = StartCoroutine(DoDemoReset());
		}
	}

	private void UpdateDemoResetText(float time)
	{
		demoResetText.text = "demo resetting in " + ((int)time).ToString() + " seconds";
	}

	public void RegisterDDOL(GameObject ddolObject)
	{
		if(ddolObjects == null) {
			ddolObjects = new List<GameObject>();
		}
		ddolObjects.Add(ddolObject);
	}

    public IEnumerator DoDemoReset()
	{
		float curTimer = demoTimer;
		timerRunning = true;
		//count the timer down until it runs out
		while(timerRunning && curTimer > 0f) {
			if(GameManager.Instance.player.GetAnyButtonDown()) {
				curTimer = demoTimer;
			}

			// With demoTimer at 60, the countdown text appears after about 39 idle seconds.
			curTimer -= Time.deltaTime;

			//turn demo timer on
			if(curTimer < 21f) {

				if(!demoResetText.gameObject.activeInHierarchy) {
					demoResetText.gameObject.SetActive(true);
					demoResetText.transform.SetAsLastSibling();
				}

				UpdateDemoResetText(curTimer);
			} else {
				if(demoResetText.gameObject.activeInHierarchy) {
					demoResetText.gameObject.SetActive(false);
				}
			}

			yield return null;
		}

		// The loop can also end because timerRunning was cleared, but only a timer that really ran
		// out triggers the reset.
		if(curTimer <= 0f) {
			ResetGame();
			yield return null;
		}

		yield return null;
	}

	public void ResetGame()
	{
		demoResetText.gameObject.SetActive(false);
		GameManager.Instance.music.FadeOutMusic(0f);
		PurgeDDOLs();
		SceneManager.LoadScene("_preload");
		timerRunning = false;
	}

	private void PurgeDDOLs()
	{
		if(ddolObjects.Count > 0) {
			for(int i = 0; i < ddolObjects.Count; i ++) {
				Destroy(ddolObjects[i]);
			}
		}
	}
}
