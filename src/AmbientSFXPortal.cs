/*
 * Crossfades two ambient sources as the player crosses this object's collider along one chosen
 * axis. Start reads the collider's span on that axis and the two starting volumes. The trigger
 * callbacks record whether a PlayerController is inside. While one is inside, Update maps its
 * coordinate into that span as t, setting ambA to t and ambB to 1 - t. A game restart puts both
 * volumes back to the values read in Start.
 */
using UnityEngine;
public class AmbientSFXPortal : MonoBehaviour
{
    enum Axis {X,Y,Z}
    [SerializeField] Axis axis;
    [SerializeField] AmbientSFX ambA;
    [SerializeField] AmbientSFX ambB;
    PlayerController player;
    bool playerInPortal;
    /// <summary>
    /// Half the collider's size on the chosen axis; extA and extB are the low and high world
    /// coordinates of the span.
    /// </summary>
    float extents;
    float extA;
    float extB;
    /// <summary>
    /// Volumes captured in Start, which Initialize writes back on restart.
    /// </summary>
    float initA;
    float initB;

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled portal does not reset volumes on restart.
        GameManager.onRestartGame += Initialize;
    }

    void OnDisable()
    {
        GameManager.onRestartGame -= Initialize;
    }

    public void Start()
    {
        var col = GetComponent<Collider>();

        switch (axis)
        {
            case Axis.X:
            {
                extents = col.bounds.extents.x;
                // Example: center.x 10 and extents.x 2 give extA 8 and extB 12.
                extA = col.bounds.center.x - extents;
                extB = col.bounds.center.x + extents;
                break;
            }
            case Axis.Y:
            {
                extents = col.bounds.extents.y;
                extA = col.bounds.center.y - extents;
                extB = col.bounds.center.y + extents;
                break;
            }
            case Axis.Z:
            {
                extents = col.bounds.extents.z;
                extA = col.bounds.center.z - extents;
                extB = col.bounds.center.z + extents;
                break;
            }
            default:
            {
                extents = 0.0f;
                extA = 0.0f;
                extB = 0.0f;
                break;
            }
        }

        initA = ambA.source.volume;
        initB = ambB.source.volume;
    }

    public void Update()
    {
        if(playerInPortal && player!=null)
        {
            float currPos;

            switch (axis)
            {
                case Axis.X:
                {
                    currPos = player.transform.position.x;
                    break;
                }
                case Axis.Y:
                {
                    currPos = player.transform.position.y;
                    break;
                }
                case Axis.Z:
                {
                    currPos = player.transform.position.z;
                    break;
                }
                default:
                {
                    currPos = 0.0f;
                    break;
                }
            }

            // Continuing the example, a player at x 9 gives t = (9 - 8) / (12 - 8) = 0.25, so ambA
            // plays at 0.25 and ambB at 0.75. At extA, ambA is silent and ambB is full; at extB it
            // is the reverse.
            float t = (currPos-extA) / (extB-extA);

            ambA.source.volume = t;
            ambB.source.volume = 1.0f - t;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var p = other.GetComponent<PlayerController>();
        if(p!=null)
        {
            player = p;
            playerInPortal = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Exiting only clears the flag, so both volumes stay where the last Update left them.
        var p = other.GetComponent<PlayerController>();
        if(p!=null)
        {
            player = p;
            playerInPortal = false;
        }
    }

    private void Initialize()
    {
        ambA.source.volume = initA;
        ambB.source.volume = initB;
    }
}
