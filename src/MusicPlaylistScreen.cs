/*
 * Builds a scrollable list from the music manager's playlist each time the screen is pushed. Rows
 * left from an earlier push are destroyed, then one row is instantiated per playlist entry and
 * registered with the scroll controller under its playlist index. Cancel and the return button
 * both reset the controller's selection and then pop this screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicPlaylistScreen : PhoneUIScreen
{
    [SerializeField] MusicPlaylistItem musicItemPrefab;
    [SerializeField] List<MusicPlaylistItem> playlistItems;
    [SerializeField] ScrollableMenuController menuController;
    [SerializeField] Transform playlistContent;


    private bool initialized = false;

    //-------------------------------------------------------
    protected override void OnEnable() 
    {
        base.OnEnable();

    }

    // ------------------------------------------------------
    public override void OnPush()
    {
        base.OnPush();
        Initialize();
    }

    //-------------------------------------------------------
    protected override void Update() 
    {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void Initialize()
    {
        // A null list gets a fresh one. Otherwise the old rows are destroyed and the list emptied,
        // so pushing the screen twice does not double the rows.
        if (playlistItems == null)
        {
            playlistItems = new List<MusicPlaylistItem>();
        }
        else if (playlistItems != null && playlistItems.Count > 0)
        {
            foreach (MusicPlaylistItem item in playlistItems)
            {
                if (item.gameObject != null)
                {
                    Destroy(item.gameObject);
                }
            }
            playlistItems.Clear();
        }
        // The controller's list is emptied along with the rows, so it restarts at 0 in step with
        // i.
        menuController.menuItems.Clear();
        for (int i = 0; i < GameManager.Instance.music.playlist.Length; i++)
        {
            GameObject go = Instantiate(musicItemPrefab, playlistContent).gameObject;
            MusicPlaylistItem item = go.GetComponent<MusicPlaylistItem>();
            item.Initialize(GameManager.Instance.music.playlist[i]);
            playlistItems.Add(item);

            // add a menu item component for scrolling
            ScrollableMenuItem smi = item.GetComponent<ScrollableMenuItem>();
            // A row without a ScrollableMenuItem is still shown but is not added to the
            // controller's navigation list.
            if (smi != null)
            {
                smi.scrollableController = menuController;
                smi.thisIndex = i;
                menuController.menuItems.Add(smi);
            }
        }

        initialized = true;
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        // The selection is reset before popping, so the controller does not keep its old position.
        menuController.InitializeSelection();
        ScreenManager.Instance.Pop<MusicPlaylistScreen>();
    }
}
