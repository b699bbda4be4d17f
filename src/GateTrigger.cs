/*
 * One side of a fare gate: when a collider with a MovementController enters or leaves this
 * trigger, it tells the FareGateController on a parent which side was used.
 */
using UnityEngine;

public class GateTrigger : MonoBehaviour
{
    public enum GateSide { front, back };

    [SerializeField] private FareGateController gates;
    [SerializeField] private GateSide side;
    private void Awake()
    {
        // Replaces any inspector value with the parent lookup.
        gates = GetComponentInParent<FareGateController>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>() != null)
        {
            gates.Enter(side);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<MovementController>() != null)
        {
            gates.Exit(side);
        }
    }
}
