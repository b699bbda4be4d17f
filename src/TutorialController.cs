/*
 * Holds an inspector-set array of TutorialSegment components and has no other code.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
    [SerializeField]
    TutorialSegment[] segments;
}
