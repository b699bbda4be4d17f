/*
 * Forwards a public call to the assigned VolumeIndicator's BIOS volume routine.
 */
using UnityEngine;


public class BiosAnimController : MonoBehaviour
{
    [SerializeField] private VolumeIndicator volume;

    public void DoVolumeRoutine(){
        volume.StartBiosVolumeRoutine();
    }
}
