/*
 * Survives scene loads; in demo builds it registers with DemoResetter, whose reset destroys it.
 */
using UnityEngine;

public class DDOL : MonoBehaviour
{

	private void Awake()
	{
        DontDestroyOnLoad(gameObject);
    }

	private void Start()
    {
		if(GameManager.Instance.version.demo) {
			GameManager.Instance.GetComponent<DemoResetter>().RegisterDDOL(gameObject);
		}
    }
}
