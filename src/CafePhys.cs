/*
 * Three empty Bumpable subclasses that give cafe props distinct component types with identical
 * behavior.
 */
using UnityEngine;

public class CafeChair : Bumpable
{
}

public class CafeTable : Bumpable
{
}

public class CafeUmbrella : Bumpable
{
}
