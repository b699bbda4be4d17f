/*
 * Supplies a direction from a transform's forward axis, or zero without one, plus a speed.
 */
using UnityEngine;

public class Escalator : MonoBehaviour
{
	[SerializeField] private Transform _direction;
	public Vector3 Direction
    {
        get
        {
			if(_direction != null) {
				return _direction.forward;
			} else {
				return Vector3.zero;
			}
        }
    }

	public float speed = 1f;
}
