/*
 * Holds button inputs first in, first out, and AddToBuffer adds each one to the back of the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class InputBuffer
{
    public Queue<ButtonInput> inputs;

    public void AddToBuffer(ButtonInput item)
    {
        inputs.Enqueue(item);
    }
}
