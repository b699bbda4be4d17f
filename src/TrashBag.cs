/*
 * A Bumpable with no behaviour of its own, giving trash bags their own type.
 */
using UnityEngine;

public class TrashBag : Bumpable
{   
}
