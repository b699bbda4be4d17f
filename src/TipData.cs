/*
 * Tip asset: a block of text and the gameplay condition it relates to.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Tip", menuName = "Tip",order = 51)]
public class TipData : ScriptableObject
{
    [TextArea]
    [SerializeField] public string content;
    [SerializeField] public Condition condition;

    public enum Condition
    {
        Move,
        Jump,
        Twist,
        Trick,
        Grind,
        Coast,
        Combo,
        Goals,
        Footplant,
        Wallplant,
        /// <summary>
        /// Last member, so its integer value equals the number of conditions before it, ten.
        /// </summary>
        END_ENUM
    }
}
