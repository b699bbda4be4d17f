/*
 * Draws the trick controller's direction buffer as TextMeshPro arrow sprites, fading older
 * entries. Until the player's movement controller exists, each frame retries finding the trick
 * controller and the child text.
 */
using UnityEngine;
using TMPro;

public class DirectionalBufferDisplay : MonoBehaviour
{
	private TMP_Text display;

	private TrickController tc;

	private string up = "<sprite name=arr-up>";
	private string down = "<sprite name=arr-down>";
	private string left = "<sprite name=arr-left>";
	private string right = "<sprite name=arr-right>";

	private string ur = "<sprite name=arr-upright>";
	private string ul = "<sprite name=arr-upleft>";
	private string dr = "<sprite name=arr-downright>";
	private string dl = "<sprite name=arr-downleft>";

	/// <summary>
	/// Entry i takes alpha inputOpacity[i], so index 0 is opaque and index 3 faintest; there are
	/// only four steps.
	/// </summary>
	private string[] inputOpacity = new string[] { "FF", "AA", "66", "22" };

	private void Update()
	{
		if(tc != null && display != null ) {
			ShowDirectionBuffer();
		} else {
			if(GameManager.Instance.mc != null) {
				tc = GameManager.Instance.mc.GetComponent<TrickController>();
				display = GetComponentInChildren<TMP_Text>();
			}
		}
	}

	private void ShowDirectionBuffer()
	{
		string output = "";
		for(int i = 0; i < tc.dirBuffer.Count; i++) {
			output += "<alpha=#" + inputOpacity[i] + ">";
			// None matches no case, so it adds only its alpha tag and no sprite.
			switch(tc.dirBuffer[i]) {
				case DirectionInput.DirectionState.U:
					output += up;
					break;
				case DirectionInput.DirectionState.D:
					output += down;
					break;
				case DirectionInput.DirectionState.L:
					output += left;
					break;
				case DirectionInput.DirectionState.R:
					output += right;
					break;
				case DirectionInput.DirectionState.UR:
					output += ur;
					break;
				case DirectionInput.DirectionState.UL:
					output += ul;
					break;
				case DirectionInput.DirectionState.DR:
					output += dr;
					break;
				case DirectionInput.DirectionState.DL:
					output += dl;
					break;
			}

			// For a buffer of U then R, the text is up arrow, comma, right arrow, comma, since
			// only index 3 skips the separator.
			if(i != 3 && tc.dirBuffer[i] != DirectionInput.DirectionState.None) {
				output += ", ";
			}
		}
		display.text = output;
	}
}
