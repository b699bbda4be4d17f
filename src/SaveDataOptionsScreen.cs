/*
 * Screen for the save file. On enable it shows whether game data is loaded. Its buttons save or
 * load the "main" slot or clear the data, reporting each result in dataInfo. Cancel and the return
 * button both play the back sound and pop the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SaveDataOptionsScreen : FrontendMenuScreen {

    [SerializeField]
    Text dataInfo;

    protected override void Update() {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnReturnButton();
        }
    }
    
    protected override void OnEnable() {
        base.OnEnable();
        if (GameManager.Instance.saver.CurrentGameData != null) {
            dataInfo.text = "game data '" + GameManager.Instance.saver.CurrentGameData.fileName + "' loaded";
        } else {
            dataInfo.text = "no game data loaded";
        }
    }

    /// <summary>
    /// The status text reads fileName from CurrentGameData after saving.
    /// </summary>
    public void OnSaveButton() {
        GameManager.Instance.saver.Save("main");
        dataInfo.text = "game data '" + GameManager.Instance.saver.CurrentGameData.fileName + "' saved";
    }

    public void OnLoadButton() {
        GameManager.Instance.saver.Load("main");
        // A null CurrentGameData after Load is reported as "Game Data not found".
        if (GameManager.Instance.saver.CurrentGameData != null) {
            dataInfo.text = "game data '" + GameManager.Instance.saver.CurrentGameData.fileName + "' loaded";
        } else {
            dataInfo.text = "Game Data not found";
        }
    }
    
    public void OnClearButton() {
        // Reports a reset without reading CurrentGameData afterwards.
        GameManager.Instance.saver.ClearData();
        dataInfo.text = "game data reset";
    }

    public void OnReturnButton() {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }
}
