/*
 * Poses a rider model once at start from flags set in the inspector, setting Animator parameters
 * and raising some layers to full weight. Several flags can be combined, and nothing happens if
 * the object has no Animator.
 */
using UnityEngine;

public class RiderPoser : MonoBehaviour {

    Animator anims;
    public bool crouch;
    public bool grind;
    public bool walltap;
    public bool footplant;
    public bool cry;
    public bool relax;
    public bool tutorial;
    public bool career;

    // Use this for initialization
    void Start()
    {
        anims = GetComponent<Animator>();
        if (anims == null)
        {
            return;
        }
        // Crouch, grind and cry also set the Jumping, GrindTricks and Tableaus layers to weight 1,
        // so those layers take full effect.
        if (crouch)
        {
            anims.SetBool("crouch", true);
            anims.SetLayerWeight(anims.GetLayerIndex("Jumping"), 1.0f);
        }
        if (grind)
        {
            anims.SetInteger("trick-id", 44);
            anims.SetBool("grinding", true);
            anims.SetLayerWeight(anims.GetLayerIndex("GrindTricks"), 1.0f);
        }
        if (walltap)
        {
            anims.SetInteger("wallplant-side", 1);
            anims.SetBool("wallplanting", true);
        }
        if (footplant)
        {
            anims.SetBool("footplanting", true);
        }
        if (cry)
        {
            anims.SetBool("cry", true);
            anims.SetLayerWeight(anims.GetLayerIndex("Tableaus"), 1.0f);
        }
        if (relax)
        {
            anims.SetBool("relax", true);
        }
        if (tutorial)
        {
            anims.SetBool("tutorial", true);
        }

        if(career)
        {
            anims.SetBool("career", true);
        }
    }
	
}
