using UnityEngine;

/// <summary>
/// Adds nothing to GapTrigger; it exists as its own component type.
/// </summary>
public class WallGapTrigger : GapTrigger
{
   
}
