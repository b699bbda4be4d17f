/*
 * An empty marker component that HoopTrigger looks for on entering colliders.
 */
using UnityEngine;

public class BallScoreTrigger: MonoBehaviour
{
}
