/*
 * Freezes and resumes the car's Animator on game pause and unpause, and holds a material list from
 * which ChangeColour picks one.
 */
using UnityEngine;

public class AnimatedCar : MonoBehaviour
{
    [SerializeField]
    private Material[] carMaterials;

    MeshRenderer mesh;
    Animator anims;
    AudioSource sfx;

    void OnEnable(){
      GameManager.onPauseGame += Pause;
      GameManager.onUnpauseGame += Resume;
  }

  void OnDisable(){
      GameManager.onPauseGame -= Pause;
      GameManager.onUnpauseGame -= Resume;
  }

    void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        anims = GetComponent<Animator>();
        sfx = GetComponent<AudioSource>();
    }

    void ChangeColour()
    {
        // The integer overload of Random.Range excludes the upper bound, so any index from 0 to
        // Length-1 can be chosen.
        mesh.material = carMaterials[Random.Range(0, carMaterials.Length)];
    }

    void Pause()
    {
          anims.speed = 0;
    }

    void Resume()
    {
          anims.speed = 1;
    }
}
