/*
 * Reports balls crossing this trigger to the tracker: a ball leaving the volume is removed, and a
 * ball entering is added back.
 */
using UnityEngine;

public class BallTrigger : MonoBehaviour
{
  [SerializeField]
  BallTracker tracker;
  private void OnTriggerExit(Collider other)
  {
    Ball tempBall = other.GetComponent<Ball>();
    if(tempBall != null)
    {
      tracker?.RemoveBall(tempBall);
    }
  }

  private void OnTriggerEnter(Collider other)
  {
    Ball tempBall = other.GetComponent<Ball>();
    if(tempBall != null)
    {
      tracker?.AddBall(tempBall);
    }
  }
}
