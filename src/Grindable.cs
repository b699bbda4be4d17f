/*
 * Builds a rail from its child GrindNodes. InitNodeList puts them in a linked list in
 * GetComponentsInChildren order, links each node's prev and next, and closes the ring when loop is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Grindable : MonoBehaviour
{
    public enum Sides
    {
        /// <summary>
        /// The numeric values are Right -1, Both 0 and Left 1.
        /// </summary>
        Right = -1,
        Both,
        Left
    }
    
    [SerializeField] public PlayerSFX.GrindType grindType;

    public LinkedList<GrindNode> nodes;

    public LayerMask grindableLayer;

    public bool loop;

    public Sides grindableSides;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Inspector value with the Ground layer mask.
        grindableLayer = LayerMask.GetMask("Ground");

        InitNodeList();
    }

    void Update()
    {
    }

    void UpdateColliders()
    {
    }

    public void InitNodeList()
    {
        nodes = new LinkedList<GrindNode>();

        GrindNode[] allNodes = transform.GetComponentsInChildren<GrindNode>();

        for (int i = 0; i < allNodes.Length; i++)
        {
            nodes.AddLast(allNodes[i]);

            if (i > 0)
            {
                nodes.Last.Previous.Value.next = nodes.Last.Value;
                nodes.Last.Value.prev = nodes.Last.Previous.Value;
            }
        }

        if (loop)
        {
            nodes.Last.Value.next = nodes.First.Value;
            nodes.First.Value.prev = nodes.Last.Value;
        }
    }
}
