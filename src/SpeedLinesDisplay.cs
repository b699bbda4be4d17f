/*
 * Fades and scales a speed-lines overlay with the player's absolute speed, and freezes its
 * animator while the game is paused. Speeds at or below thresholdSpeed give invisible lines at
 * thresholdScale. At or above upperSpeed the lines reach maxOpacity at upperScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedLinesDisplay : MonoBehaviour
{
    [SerializeField]
    private Image linesImage = default;
    [SerializeField]
    private float thresholdSpeed = 10f;
    [SerializeField]
    private float upperSpeed = 25f;
    [SerializeField]
    private float thresholdScale = 2f;
    [SerializeField]
    private float upperScale = 1f;
    [SerializeField]
    private float maxOpacity = .7f;

    private bool speedLinesEnabled;
    Animator anim;

    private void OnEnable()
    {
        // Fetched before subscribing; both pause handlers tolerate an image that has no Animator.
        anim = linesImage.GetComponent<Animator>();
        GameManager.onPauseGame += PauseLines;
        GameManager.onUnpauseGame += UnpauseLines;
        // Game start also sets the animator speed back to 1.
        GameManager.onStartGame += UnpauseLines;
    }

    private void OnDisable()
    {
        GameManager.onPauseGame -= PauseLines;
        GameManager.onUnpauseGame -= UnpauseLines;
        GameManager.onStartGame -= UnpauseLines;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.Paused)
        {
            Color c = linesImage.color;
            c.a = SpeedToAlpha(Mathf.Abs(GameManager.Instance.mc.speed));
            linesImage.color = c;
        }
    }

    private void LateUpdate()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.Paused)
        {
            transform.localScale = SpeedToScale(Mathf.Abs(GameManager.Instance.mc.speed));
        }
    }

    private float SpeedToAlpha(float speed)
    {
        // Clamping first keeps the result in range: with the defaults, speed 17.5 maps to 0.5,
        // giving an alpha of 0.35.
        return Mathf.InverseLerp(thresholdSpeed, upperSpeed, Mathf.Clamp(speed, thresholdSpeed, upperSpeed)) * maxOpacity;
    }

    private Vector3 SpeedToScale(float speed)
    {
        float n = Mathf.InverseLerp(thresholdSpeed, upperSpeed, Mathf.Clamp(speed, thresholdSpeed, upperSpeed));
        
        // Scale shrinks as speed rises: with the defaults, speed 17.5 gives 1.5.
        return Vector3.one * Mathf.Lerp(thresholdScale, upperScale, n);
    }

    private void PauseLines()
    {
        if (anim != null)
        {
            anim.speed = 0f;
        }
    }

    private void UnpauseLines()
    {
        if (anim != null)
        {
            anim.speed = 1f;
        }
    }
}
