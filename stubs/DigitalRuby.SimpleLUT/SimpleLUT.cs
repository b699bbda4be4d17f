// Stand-in for DigitalRuby.SimpleLUT.SimpleLUT (a colour-grading camera effect): carries its
// settings; nothing is drawn.
using UnityEngine;

namespace DigitalRuby.SimpleLUT
{
    public class SimpleLUT : MonoBehaviour
    {
        public float Brightness;
        public float Contrast;
        public float Saturation;
    }
}
