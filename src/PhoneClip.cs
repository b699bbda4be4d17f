/*
 * An asset, made from the "Clip" create menu, that bundles a rider, a video clip, a post-time
 * string and caption text.
 */
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "New Clip", menuName = "Clip", order = 51)]
public class PhoneClip : ScriptableObject 
{
    [SerializeField]
    public CharacterData rider;
    [SerializeField]
    public VideoClip clip;
    [SerializeField]
    public string postTime;
    [SerializeField]
    public string caption;    

}
