/*
 * Each frame while doBobbing is set, this object is placed at the target's x and at its y plus a
 * sine wave scaled by bobIntensity, with bobSpeed as the rate and bobOffset as the phase.
 */
using UnityEngine;


public class Bobbing : MonoBehaviour
{
    [SerializeField] float bobSpeed;
    [SerializeField] float bobOffset;
    [SerializeField] float bobIntensity;
    public Transform target;
    public Vector2 targetPos;
    public bool doBobbing;
    public bool starting = true;

    void Update()
    {
        if(doBobbing)DoBob();
    }

    void DoBob()
    {
        // get the height
        float yOffset = Mathf.Sin(Time.time * bobSpeed + bobOffset);
        
        // add sin val to base y position
        if(starting){
            // While starting is set, nothing moves until the sine is within 0.005 of zero. The
            // first placement therefore lands at about the target's own height rather than jumping
            // straight to an offset.
            if(yOffset > -0.005f && yOffset < 0.005f){
                starting = false;
            }
            else return;
        }


        transform.position = new Vector2(target.position.x, target.position.y + (yOffset * bobIntensity));
    }
}
