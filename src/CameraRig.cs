/*
 * Empty marker component that CameraController adds to the rig object it creates when none is
 * assigned.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
