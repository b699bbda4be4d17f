/*
 * Stops this object's Animator while the game is paused, and restores normal speed on unpause or
 * restart. The Animator is fetched again on each enable, and both handlers do nothing if it is
 * absent.
 */
using UnityEngine;

public class AnimatorPauseHandler : MonoBehaviour
{
    Animator anims;

    private void OnEnable()
    {
        anims = GetComponent<Animator>();
        GameManager.onPauseGame += PauseAnimator;
        GameManager.onUnpauseGame += ResumeAnimator;
        GameManager.onRestartGame += ResumeAnimator;
    }

    private void OnDisable()
    {
        GameManager.onPauseGame -= PauseAnimator;
        GameManager.onUnpauseGame -= ResumeAnimator;
        GameManager.onRestartGame -= ResumeAnimator;
    }

    void PauseAnimator()
    {
        if (anims != null)
        {
            anims.speed = 0;
        }
    }

    void ResumeAnimator()
    {
        if (anims != null)
        {
            anims.speed = 1;
        }
    }
}
