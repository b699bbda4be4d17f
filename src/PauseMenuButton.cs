/*
 * A UI button that grows while selected and shrinks when deselected. Each frame it eases its
 * RectTransform's width toward the target with SmoothDamp and gives the height the same value, so
 * the button stays square.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenuButton : Button 
{
    private float selectSize = 100f;
    private float deselectSize = 64f;
    private RectTransform rect;
    /// <summary>
    /// Starts at 0 until the first select or deselect event sets a target; until then the size is
    /// left alone.
    /// </summary>
    private float targetSize;
    private float smoothVelocity;
    private float smoothTime = .3f;

    protected override void Start()
    {
        rect = GetComponent<RectTransform>();
    }
    
    void Update()
    {
        // smoothVelocity carries over between frames, so changing the target midway keeps the
        // motion smooth; easing stops only when the width equals the target exactly.
        if(rect != null && targetSize != 0 && rect.sizeDelta.x != targetSize)
        {
            float newSize = Mathf.SmoothDamp(rect.sizeDelta.x, targetSize, ref smoothVelocity, smoothTime);
            Vector2 newVector = new Vector2(newSize, newSize);
            rect.sizeDelta = newVector;
         }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        targetSize = selectSize;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        targetSize = deselectSize;
    }
}
