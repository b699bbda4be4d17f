/*
 * Swaps an intact cargo box for its broken version when a grind trigger reports the name "cargo",
 * and restores the box on game restart. Initialize resets the fragments before hiding them.
 * DestroyBox activates the fragments before calling Break, so they are active when pushed upward.
 */
using UnityEngine;

public class AirshipCargoBox : MonoBehaviour
{
    [SerializeField]
    GameObject brokenBox;
    [SerializeField]
    BreakableFence boxFragments;
    [SerializeField]
    MeshRenderer intactBoxMesh;
    [SerializeField]
    BoxCollider intactBoxCollider;

    private void OnEnable()
    {
        GameManager.onRestartGame += Initialize;
        GrindTrigger.onTriggered += OnGrindTrigger;
    }

    private void OnDisable()
    {
        GameManager.onRestartGame -= Initialize;
        GrindTrigger.onTriggered -= OnGrindTrigger;
    }

    public void OnGrindTrigger(string triggerName)
    {
        // Every box listening reacts to any trigger named "cargo", not to one particular trigger
        // instance.
        if (triggerName == "cargo") DestroyBox();
    }

    public void Initialize()
    {
        boxFragments.Initialize();
        boxFragments.gameObject.SetActive(false);
        brokenBox.gameObject.SetActive(false);
        intactBoxMesh.enabled = true;
        intactBoxCollider.enabled = true;
    }

    public void DestroyBox()
    {
        intactBoxMesh.enabled = false;
        intactBoxCollider.enabled = false;
        brokenBox.gameObject.SetActive(true);
        boxFragments.gameObject.SetActive(true);
        boxFragments.Break(Vector3.up);
    }
}
