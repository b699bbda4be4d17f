/*
 * Marker component with no fields or behaviour; only its object's transform carries information.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    
}
