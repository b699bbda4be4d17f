/*
 * A Trigger subtype with no members of its own, adding only a distinct type.
 */
using UnityEngine;

public class FootplantTrigger : Trigger
{
}
