/*
 * Subclasses GapTrigger without adding or overriding any members.
 */
using UnityEngine;

public class FootplantGapTrigger : GapTrigger
{
}
