/*
 * Screen whose enable and return-button handlers are both empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressScreen : UIScreen {

    protected override void OnEnable() {
        
    }

    public void OnReturnButton() {
      
    }
}
