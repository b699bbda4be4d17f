using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Gap", menuName = "Gap", order = 51)]
public class GapData : ScriptableObject
{
    /// <summary>
    /// Used as the key in the active gap dictionary, so two gaps active at once must not share an
    /// id.
    /// </summary>
    [SerializeField] public int id;
    [SerializeField] public string displayName;

    [SerializeField] public int score;
    //what movestate do you have to be in to cancel this gap?
    [SerializeField] public List<MovementController.MoveStates> cancelStates;
}
