// Stand-in for cPrecision (a colour-precision camera effect, global namespace): only switched on
// and off through Behaviour.enabled; nothing is drawn.
using UnityEngine;

public class cPrecision : MonoBehaviour
{
}
