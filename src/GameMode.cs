/*
 * Declares private playing and paused flags and empty Play, End and Pause methods.
 */
using UnityEngine;

public class GameMode : MonoBehaviour
{
    private bool isPlaying;
    private bool isPaused;

    private void Play() { }

    private void End() { }

    private void Pause() { }
}
