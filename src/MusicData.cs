/*
 * Asset holding one music track: artist and track name text alongside the audio clip to play.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Music Track", menuName = "Music",order = 51)]
public class MusicData : ScriptableObject
{
    [SerializeField] public string artist;
    [SerializeField] public string track;
    [SerializeField] public AudioClip audio;
}
