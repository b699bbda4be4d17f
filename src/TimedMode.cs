/*
 * Extends GameMode with two private time fields that nothing here reads.
 */
using UnityEngine;

public class TimedMode : GameMode
{
    private float gameTime;
    private float timeLeft;
}
