/*
 * Pauses and resumes the train's Animator and AudioSource on game pause events, skipping whichever
 * component is missing.
 */
using UnityEngine;

public class AnimatedTrain : MonoBehaviour
{
    Animator anims;
    AudioSource sfx;

    void OnEnable(){
      GameManager.onPauseGame += Pause;
      GameManager.onUnpauseGame += Resume;
  }

  void OnDisable(){
      GameManager.onPauseGame -= Pause;
      GameManager.onUnpauseGame -= Resume;
  }

    void Awake()
    {
        anims = GetComponent<Animator>();
        sfx = GetComponent<AudioSource>();
    }

    void Pause()
    {
        if(anims != null) anims.speed = 0;
        // Pause keeps the clip position, so UnPause continues from where it stopped.
        if (sfx != null) sfx.Pause();
    }

    void Resume()
    {
        if (anims != null) anims.speed = 1;
        if (sfx != null) sfx.UnPause();
    }
}
