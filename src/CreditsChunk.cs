/*
 * Holds the text component that one credits line is written into.
 */
using UnityEngine;
using TMPro;

public class CreditsChunk : MonoBehaviour
{
	public TMP_Text text;
}
