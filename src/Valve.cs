/*
 * A collectable valve that opens when a grinding player stays in its trigger: it marks itself
 * collected, plays the open sound, starts the water particles and vibrates the controller. Pause
 * events pause and resume the water and sound, and a game restart, or a reset of the goal whose ID
 * matches collectID, closes it and clears collected.
 */
using UnityEngine;
using System.Collections;

public class Valve : CollectableObject {
	ValveSFX sfx;
	ParticleSystem water;
	bool opened;
	void OnEnable() {
		GameManager.onPauseGame += PauseFX;
		GameManager.onUnpauseGame += UnPauseFX;
        GameManager.onRestartGame += Restart;
        CollectableGoal.onGoalReset += Initialize;
	}
	private void OnDisable() {
		GameManager.onPauseGame -= PauseFX;
		GameManager.onUnpauseGame -= UnPauseFX;
        GameManager.onRestartGame -= Restart;
        CollectableGoal.onGoalReset -= Initialize;
    }

	void Start () {
		sfx = GetComponent<ValveSFX>();
		water = GetComponentInChildren<ParticleSystem>();
		StartCoroutine(BufferParticles());
	}
	void OnTriggerStay (Collider other) {
		if (!opened) {
			MovementController mc = other.GetComponentInParent<MovementController>();
			if(mc != null && mc.movState == MovementController.MoveStates.Grinding && !collected) {
				Collect();
				OpenValve();
			}
		}
	}

	void OpenValve() {
		opened = true;
		sfx.PlayValveOpen();
		water.Play();
		GameManager.Instance.DoVibration(0, 0.6f, 0.4f);
	}

	void CloseValve() {
		sfx.StopValve();
		if (water.isPlaying || water.isPaused) {
			// StopEmittingAndClear also removes particles already in the air, so a reset valve
			// shows no leftover water.
			water.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		opened = false;
	}
	void Restart() {
        collected = false;
		CloseValve();
	}
	void Initialize(CollectableGoal goal) {
        // Resets from goals with other IDs are ignored.
        if(goal.goalID == collectID)
        {
            collected = false;
            CloseValve();
        }
	}
	IEnumerator BufferParticles() {
		//Just so the sparkley bit doesn't appear after the beam
		water.Play();
		yield return new WaitForEndOfFrame();
		water.Stop();
	}
	void PauseFX() {
		if (water.isPlaying) {
			water.Pause();
			sfx.PauseValve();
		}
	}
	void UnPauseFX() {
		if (water.isPaused) {
			water.Play();
			sfx.UnPauseValve();
		}
	}
}
