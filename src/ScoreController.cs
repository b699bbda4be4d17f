/*
 * Holds a single public score value, starting at zero.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public int score = 0;
}
