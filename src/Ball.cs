using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker component; BallTracker and BallTrigger recognise balls by it.
/// </summary>
public class Ball : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
