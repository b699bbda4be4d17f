using UnityEngine;

/// <summary>
/// An invisible zone indicating that the player needs to quit.
/// </summary>
public class QuitZone : MonoBehaviour 
{
    /// <summary>
    /// Only the object carrying a MovementController triggers the exit.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>() != null)
        {
            //If the game is the demo:
            if (GameManager.Instance.version.demo == true)
            {
                // The demo ends the run, rumbles briefly, returns to rider select and resets the
                // mode to Career.
                GameManager.Instance.EndGame(false);
                GameManager.Instance.DoVibration(0, 0.5f, 0.3f);
                GameManager.Instance.ReturnToRiderSelect();
                GameManager.Instance.SetGameMode(GameManager.GameMode.Career);
            }
            //If the game is the full version.
            else
            {
                GameManager.Instance.EndGame(false);
                GameManager.Instance.DoVibration(0, 0.5f, 0.3f);
                GameManager.Instance.ReturnToMenu();
            }

        }
    }


}
