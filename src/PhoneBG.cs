/*
 * Every time it is enabled, copies speed into the Animator's "speed" float, if an Animator is
 * present.
 */
using UnityEngine;

public class PhoneBG : MonoBehaviour 
{
    [SerializeField]
    private float speed = 1f;
    Animator anim;

    void OnEnable()
    {
        anim = GetComponent<Animator>();
        if(anim != null)
        {
            anim.SetFloat("speed", speed);
        }
    }
}
