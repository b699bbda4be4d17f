/*
 * Sound effect asset pairing a clip with optional pitch and volume curves, each with its own
 * enable flag and parameter name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Sound Effect", menuName = "Sound",order = 51)]
public class SFXData : ScriptableObject
{
    public AudioClip audioClip;
    public bool attenuatePitch;
    public string pitchParameter;
    public AnimationCurve pitchCurve;
    public bool attenuateVolume;
    public string volumeParameter;
    public AnimationCurve volumeCurve;
}
