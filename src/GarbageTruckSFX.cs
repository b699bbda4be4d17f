/*
 * Loops an idle clip from Start onward and layers the dump-trash clip over it as a one-shot. While
 * enabled, it pauses and unpauses the source with the game.
 */
using UnityEngine;
public class GarbageTruckSFX : SFX
{
    [SerializeField] AudioClip idle;
    [SerializeField] AudioClip dumpTrash;

    void OnEnable()
    {
        GameManager.onPauseGame += PauseSFX;
        GameManager.onUnpauseGame += UnPauseSFX;
    }

    void OnDisable()
    {
        GameManager.onPauseGame -= PauseSFX;
        GameManager.onUnpauseGame -= UnPauseSFX;
    }

    protected override void Awake()
    {
        // base.Awake must run first because it is what fills source.
        base.Awake();
        source.loop = true;
        // The idle clip and looping flag are set in Awake so that the Play call in Start finds
        // them ready.
        source.clip = idle;
    }

    public void Start()
    {
        source.Play();
    }

    public void PlayDumpTrash()
    {
        source.PlayOneShot(dumpTrash);
    }

    void PauseSFX()
    {
        if (source.isPlaying)
            source.Pause();
    }

    void UnPauseSFX()
    {
        source.UnPause();
    }
}
