/*
 * A point on a grind rail with links to its neighbours, which Grindable.InitNodeList fills in. In
 * the editor it draws a node icon, plus a checkpoint icon half a unit above when its parent has a
 * GrindableGapCheckpoint.
 */
using UnityEngine;

[System.Serializable]
public class GrindNode : MonoBehaviour
{
    public GrindNode prev;
    public GrindNode next;

    public GrindNode(GrindNode nextNode = null, GrindNode prevNode = null)
    {
        if (nextNode != null)
        {
            this.next = nextNode;
        }

        if (prevNode != null)
        {
            this.prev = prevNode;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "GrindNode Gizmo.png", true);
        if (transform.parent.GetComponent<GrindableGapCheckpoint>())
            Gizmos.DrawIcon(transform.position + (Vector3.up * 0.5f), "GrindGapCheckpoint Gizmo.png", true);
    }
}
