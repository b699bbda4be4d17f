using UnityEngine;

/// <summary>
/// Gives the one live object of type T. GameManager and TipsDisplay have their own Awake, so the
/// instance is found lazily rather than set in a base Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == is also true for a destroyed object, so a destroyed instance is found again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
