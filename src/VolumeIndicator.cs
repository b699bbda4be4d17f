/*
 * Plays a BIOS-style volume-up sequence: Start lowers the sound, and StartBiosVolumeRoutine shows
 * the volume text and runs a coroutine that adds one bar and one volume step at a time, then sets
 * the final volume, lingers and hides the text.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class VolumeIndicator : MonoBehaviour {
    string baseVolumeString = "[ ||||";
    int volIterations = 7;
    float volIncrement = 0.02f;
    float incrementTime = 0.3f;
    float incrementWaver = 0.2f;
    float desiredVolume = 0.5f;
    float lingerTime = 1.5f;

    [SerializeField]
    AudioSource biosSound;
    [SerializeField]
    TMP_Text volumeIndicator;
    [SerializeField]
    TMP_Text volumeLabel;
    [SerializeField]
    TMP_Text volumeLimit;

    void Start() {
        // With 7 steps of 0.02 this lowers the volume by 0.14, which the coroutine's seven
        // increments add back before desiredVolume replaces it.
        biosSound.volume = biosSound.volume - (volIterations * volIncrement);
    }
    void IncreaseVolume() {
        volumeIndicator.text = volumeIndicator.text + "|";
        biosSound.volume = biosSound.volume + volIncrement;
    }

    public void StartBiosVolumeRoutine() {
        volumeIndicator.enabled = true;
        volumeLabel.enabled = true;
        volumeLimit.enabled = true;
        volumeIndicator.text = baseVolumeString;
        StartCoroutine(IntroVolumeRoutine());
    }
    IEnumerator IntroVolumeRoutine() {

        for (int curIteration = 0; curIteration < volIterations; curIteration++) {
            IncreaseVolume();
            // Each step waits 0.3 to 0.5 seconds, so the climb takes about 2.1 to 3.5 seconds
            // before the 1.5-second linger.
            yield return new WaitForSeconds(incrementTime + UnityEngine.Random.Range(0.0f, incrementWaver));
        }
        biosSound.volume = desiredVolume;

        yield return new WaitForSeconds(lingerTime);

        volumeIndicator.enabled = false;
        volumeLabel.enabled = false;
        volumeLimit.enabled = false;

        yield return null;

    }
}
