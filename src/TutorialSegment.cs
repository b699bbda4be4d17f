/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it adds no behavior.
 */
using UnityEngine;

public class TutorialSegment : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
