/*
 * Wraps the Light on this object, so setting color both stores the value and passes it straight to
 * the light.
 */
using UnityEngine;

public class InnerLight : MonoBehaviour
{
    Light innerLight;

    Color _color;
    public Color color
    {
        get { return _color; }
        set { _color = value; innerLight.color = _color; }
    }

    void Awake()
    {
        innerLight = GetComponent<Light>();
    }
}
