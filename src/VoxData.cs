/*
 * Asset holding the set of voice clips for bails.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Bail Vox", menuName = "VOX",order = 51)]
public class VoxData : ScriptableObject
{
    [SerializeField]
    public AudioClip[] bailClips;
}
