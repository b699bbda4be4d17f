/*
 * One stretch of a Grindable's rail, running from node segmentID to the node after it, with its
 * unit direction and length worked out at start.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GrindSegment : MonoBehaviour
{
    [SerializeField] public Grindable owner;
    [SerializeField] public int segmentID;

    [SerializeField] public Vector3 direction { get; private set; }

    public LinkedListNode<GrindNode> front;
    public LinkedListNode<GrindNode> back;

    public float length;

    // Start is called before the first frame update
    void Start()
    {
        // Builds the owner's node list here if the owner's own Start has not run yet, because
        // Start order across objects is not fixed.
        if (owner.nodes == null) owner.InitNodeList();

        front = owner.nodes.First;
        for (int i = 0; i < segmentID; i++)
        {
            front = front.Next;
        }

        // When loop is set, the last segment wraps to the first node; with four nodes and
        // segmentID 3, back is node 0.
        back = front.Next;
        if (back == null && owner.loop) back = owner.nodes.First;

        direction = front.Value.transform.position - back.Value.transform.position;
        length = direction.magnitude;

        direction = direction.normalized;
    }
}
