using UnityEngine;

/// <summary>
/// A cheat: the stick code that toggles it and the object whose ICheatEffect components it
/// applies.
/// </summary>
[CreateAssetMenu(fileName = "New Cheat", menuName = "Cheat", order = 51)]
public class CheatData : ScriptableObject
{
    // Key of the cheat in CheatController.allCheats and in the save.
    [SerializeField] public int Id;
    [SerializeField] public string DisplayName;
    [SerializeField] public LookInput.DirectionState[] cheatCode;
    [SerializeField] public GameObject effects;
}
