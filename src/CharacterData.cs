using UnityEngine;

/// <summary>
/// A rider: name, bio, stats, model and the messages and clips tied to them.
/// </summary>
[CreateAssetMenu(fileName = "New Rider", menuName = "Rider", order = 51)]
public class CharacterData : ScriptableObject
{
    // The key of GameSaveData.riders.
    [SerializeField] public string riderID;
    [SerializeField] public string riderName;
    [TextArea]
    [SerializeField] public string bio;
    [SerializeField] public Sprite headshot;
    // The rider model, with an Animator and an AnimController.
    [SerializeField] public GameObject prefab;
    // Cast to int for the animator's "stance" parameter.
    [SerializeField] public Stance stance;
    [SerializeField] public StatSaveData stats;
    [SerializeField] public VoxData vox;
    [SerializeField] public PhoneClip[] clips;
    [SerializeField] public SMSData firstRideSMS;
    [SerializeField] public SMSData gameCompleteSMS;

    public enum Stance
    {
        Regular,
        Goofy
    }
}
