using UnityEngine;

/// <summary>
/// A level: its save key, names, scene, images, goals and gaps.
/// </summary>
[CreateAssetMenu(fileName = "New Level", menuName = "Level", order = 51)]
public class Level : ScriptableObject
{
    // The key GameSaveData and RiderSaveData use for this level.
    [SerializeField] public string LevelID;
    [SerializeField] public string LevelName;
    [TextArea]
    [SerializeField] public string Description;
    // The scene LoadingScreen loads.
    [SerializeField] public string Scene;
    [SerializeField] public Sprite Icon;
    [SerializeField] public Sprite LoadingImage;
    // Goal prefabs that GoalController instantiates.
    [SerializeField] public Goal[] Goals;
    [SerializeField] public GapData[] Gaps;
    [SerializeField] public bool Secret;
    [SerializeField] public bool LockedInDemo;
    // Sent when every gap of the level has been found.
    [SerializeField] public SMSData AllGapsSMS;
}
