/*
 * A UI Image that rocks around its starting Z rotation along a sine wave. It only moves when
 * DoSway is called, so a caller must call it every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SwayingImage : Image
{   
    [SerializeField] public float swaySpeed;
    [SerializeField] public float swayOffset;
    [SerializeField] public float swayIntensity;

    private Vector3 eulerRot;

    protected override void Start()
    {
        eulerRot = transform.rotation.eulerAngles;
    }

    public void DoSway()
    {
        // With swayIntensity 10 the angle stays within 10 degrees either side of the start;
        // swayOffset shifts the phase so several images sway out of step.
        transform.rotation = Quaternion.Euler(eulerRot.x, eulerRot.y, eulerRot.z + Mathf.Sin(Time.time * swaySpeed + swayOffset) * swayIntensity);
    }
}
