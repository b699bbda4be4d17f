using UnityEngine;

public class CreditsCorridor : MonoBehaviour
{
	//prefab!
	[SerializeField] private GameObject chunkTemplate;

	private GameObject lastChunk;
	[SerializeField] private Vector3 chunkOffset;

	//we want to store credits in a .txt so its easy to update
	[SerializeField] private TextAsset credits;
	private string[] creditLines;

	private void OnEnable()
	{
		GameManager.onStartGame += GenerateCredits; // i am fearful of whats going to happen when I take this out
	}
	private void OnDisable()
	{
		GameManager.onStartGame -= GenerateCredits;
	}

	private void Start()
	{
	}

	private void GenerateCredits()
	{
		// The first chunk is placed at z = -54 and stays blank; each credit line is placed one
		// chunkOffset after the previous chunk.
		var lastChunk = Instantiate(chunkTemplate, new Vector3(0, 0, -54), Quaternion.identity);

		// Splits only on '\n', so a text file with CRLF line endings leaves '\r' on each line.
		var creditLines = credits.text.Split(new char[] { '\n' });

		//document all of our amazing creedits
		foreach(var credit in creditLines) {
			var newCredit = Instantiate(chunkTemplate, lastChunk.transform.position + chunkOffset, Quaternion.identity);
			var chunk = newCredit.GetComponent<CreditsChunk>();
			chunk.text.text = credit;
			lastChunk = newCredit;
		}
	}
}
