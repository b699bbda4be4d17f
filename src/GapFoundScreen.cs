/*
 * Screen type that adds no members or behaviour beyond UIScreen.
 */
using UnityEngine;
public class GapFoundScreen : UIScreen {
}
