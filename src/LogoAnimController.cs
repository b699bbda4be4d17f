using System.Collections;
using UnityEngine;

public class LogoAnimController : MonoBehaviour
{
    [SerializeField] SwayingImage imgPlaque;
    [SerializeField] private float bobSpeed;
    [SerializeField] private float bobIntensity;
    private bool animating;
    Transform streetStart, streetTarget;
    Transform uniStart, uniTarget;
    Transform xStart, xTarget;
    Transform logoTarget;

    private void Awake()
    {
        InitPositions();
    }

    private void OnEnable()
    {
        StartCoroutine(UpdateAnim());
    }

    private void OnDisable()
    {
        animating = false;
        StopAllCoroutines();
    }

    private void InitPositions()
    {
        Transform parent = transform.parent;

        // Anchor created once at the logo's starting world position; each bob is computed from it,
        // so offsets never accumulate.
        logoTarget = new GameObject("Logo Target", typeof(RectTransform)).transform;
        logoTarget.SetParent(parent);
        logoTarget.position = transform.position;
    }

    private IEnumerator UpdateAnim()
    {
        animating = true;

        // Runs once per frame until OnDisable clears the flag; re-enabling starts a new loop.
        while (animating)
        {
            imgPlaque.DoSway();
            DoBob();

            yield return null;
        }

        yield return null;
    }

    private void DoBob()
    {
        // Y oscillates around the anchor: with bobIntensity 5 it ranges from anchor.y - 5 to
        // anchor.y + 5, and bobSpeed scales how fast the sine cycles.
        transform.position = new Vector2(logoTarget.position.x, logoTarget.position.y + (Mathf.Sin(Time.time * bobSpeed) * bobIntensity));
    }
}
