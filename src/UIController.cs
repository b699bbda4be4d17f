/*
 * Shows the coasting balance bar only while the player's MovementController is in the Coasting
 * state and slides its indicator to match the current coast balance; Start clears the three text
 * displays.
 */
using UnityEngine;

using UnityEngine.UI;
using Rewired;

public class UIController : MonoBehaviour
{
    public GameObject player;
    MovementController mc;

    public GameObject coastBal;
    public Image coastBalMeter;
    public Image coastBalIndicator; //A static little marker that gets moved along the bar to convey balance
    public Text moveStateDisplay;
    public Text speedDisplay;
    public Text backDisplay;
    public Text FPSDisplay;

    public bool debug = true;
    private float minBalPos = -62.4f;
    private float maxBalPos = 62.4f;
    // Use this for initialization
    void Start()
    {
        mc = player.GetComponent<MovementController>();
        moveStateDisplay.text = "";
        speedDisplay.text = "";
        backDisplay.text = "";
    }
    // Update is called once per frame
    void Update()
    {
        if(mc.movState == MovementController.MoveStates.Coasting)
        {
            // SetActive is called only when the state changes, not every frame.
            if(coastBal.activeInHierarchy == false)
            {
                coastBal.SetActive(true);
            }
            UpdateBalanceIndicator();
        }
        else
        {
            if(coastBal.activeInHierarchy == true)
            {
                coastBal.SetActive(false);
            }
        }
    }
    void UpdateBalanceIndicator()
    {
        Vector2 temp = coastBalIndicator.rectTransform.anchoredPosition;
        // coastBal is mapped from -1..1 to 0..1, so -1 puts the marker at -62.4, 0 at the center
        // and 1 at 62.4; Mathf.Lerp clamps anything beyond.
        temp.y = Mathf.Lerp(minBalPos, maxBalPos, (mc.coastBal + 1) * 0.5f);
        coastBalIndicator.rectTransform.anchoredPosition = temp;
    }
}
