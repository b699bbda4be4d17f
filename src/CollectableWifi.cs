/*
 * Floating pickup with no behaviour beyond CollectableFloating, set apart only by its type.
 */
using UnityEngine;

public class CollectableWifi : CollectableFloating
{
} 
