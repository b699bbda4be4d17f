/*
 * Floating pickup with no behaviour beyond CollectableFloating, kept as its own type.
 */
using UnityEngine;

public class CollectableStat : CollectableFloating
{

}
