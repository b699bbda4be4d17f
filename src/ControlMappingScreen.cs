/*
 * Wraps a Rewired ControlMapper in a stacked UI screen. Pushing the screen opens the mapper and
 * popping closes it. Both the close callback and the UIStart button play the menu-back sound and
 * then pop this screen.
 */
using UnityEngine;


using Rewired;
using Rewired.UI.ControlMapper;

public class ControlMappingScreen : UIScreen {

    [SerializeField] private Rewired.UI.ControlMapper.ControlMapper mapper = null;

	private void Awake()
    {
        // The serialized reference is overwritten on wake-up by whichever ControlMapper is found
        // in the scene.
        mapper = GameObject.FindObjectOfType<Rewired.UI.ControlMapper.ControlMapper>();        
    }

	public override void OnPush()
    {
        base.OnPush();
        mapper.Open();
    }
	public override void OnPop()
    {
        base.OnPop();
        mapper.Close(true);
    }

    public void OnCloseMapper()
    {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop<ControlMappingScreen>();
    }

	protected override void Update()
    {
        if(GameManager.Instance.player.GetButtonDown("UIStart")) {
            GameManager.Instance.sfx.PlayMenuBack();
            ScreenManager.Instance.Pop<ControlMappingScreen>();
        }
    }
}
