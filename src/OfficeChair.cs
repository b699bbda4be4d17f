/*
 * Adds nothing to Bumpable; it is simply a separate component type.
 */
using UnityEngine;

public class OfficeChair : Bumpable
{
}
