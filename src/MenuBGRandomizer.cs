using UnityEngine;

public class MenuBGRandomizer : MonoBehaviour
{
    [SerializeField] MeshRenderer renderer;
    [SerializeField] Material[] materials;

    // Start is called before the first frame update
    void Start() { }

    // Update is called once per frame
    void Update()
    {
        // Pressing Grind Left switches the background to a random material; it may pick the one
        // already showing.
        if (gameObject.activeInHierarchy && GameManager.Instance.player.GetButtonDown("Grind Left"))
        {
            renderer.material = materials[Random.Range(0, materials.Length)];
        }
    }
}
