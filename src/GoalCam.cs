using UnityEngine;

/// <summary>
/// Drives the 3D scene camera along this object's animated pose while playing.
/// </summary>
public class GoalCam : MonoBehaviour
{
    [SerializeField] private string animationName;

    public bool isPlaying;
    public Transform sceneCam;
    private Animator anim;
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    private void Update()
    {
        //grab the camera if we aren't already watching it
        if (sceneCam == null)
        {
            sceneCam = ScreenManager.Instance.cam3D.transform;
        }

        if (isPlaying)
        {
            sceneCam.position = transform.position;
            sceneCam.rotation = transform.rotation;
        }
    }
    
    //not event driven anymore, so we need to call it after goal is completed
    //triggered as soon as goals are visited, so as to allow us to determine which goals have been visited/viewed yet
    public void Play() 
    {
        sceneCam = ScreenManager.Instance.cam3D.transform;

        // The camera is zeroed before the animation starts, so no earlier camera pose carries
        // over.
        sceneCam.position = Vector3.zero;
        sceneCam.rotation = Quaternion.identity;

        anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play(animationName);
            isPlaying = true;
        }
    }
    public void Stop()
    {
        // StopPlayback ends animator recording playback, so it may not stop a clip started with
        // Play; isPlaying is what releases the camera.
        anim.StopPlayback();

        isPlaying = false;
    }

    //animation calls on over event
    private void OnAnimOver()
    {
        isPlaying = false;
    }
}
