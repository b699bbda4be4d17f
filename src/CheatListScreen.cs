/*
 * Lists the cheats stored in the current save data. Each time the screen is pushed, it rebuilds
 * one item per entry and registers each with the scrollable menu controller for navigation. Cancel
 * or the return button resets the menu selection and pops the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheatListScreen : PhoneUIScreen
{
    [SerializeField] private CheatListItem cheatItemPrefab;

    [SerializeField] private List<CheatListItem> cheatItems;

    [SerializeField] private ScrollableMenuController menuController;
    [SerializeField] private Transform cheatsContent;
    private bool initialized = false;

    protected override void OnEnable()
    {
        base.OnEnable();

    }

    public override void OnPush() {
        base.OnPush();
        Initialize();
    }

    protected override void Update() {
        base.Update();

        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
        

    }

    public void Initialize() {

        // Items from an earlier push are destroyed before the list is rebuilt, so repeated pushes
        // do not pile up duplicates.
        if(cheatItems == null) {
            cheatItems = new List<CheatListItem>();
        } else if(cheatItems != null && cheatItems.Count > 0) {
            foreach (CheatListItem item in cheatItems) {
                if (item.gameObject != null) {
                    Destroy(item.gameObject);
                }
            }
            cheatItems.Clear();
        }

        menuController.menuItems.Clear();

        int i = 0;
        foreach(CheatSaveData cheat in GameManager.Instance.saver.CurrentGameData.cheats.Values) {
            CheatListItem newItem = Instantiate(cheatItemPrefab, cheatsContent).GetComponent<CheatListItem>();
            // The save entry only holds an ID; the display data comes from the cheat controller's
            // allCheats lookup by that ID.
            newItem.Initialize(GameManager.Instance.cheat.allCheats[cheat.cheatID]);
            cheatItems.Add(newItem);
            ScrollableMenuItem menuItem = newItem.GetComponent<ScrollableMenuItem>();
            if(menuItem != null) {
                menuItem.scrollableController = menuController;
                // i counts every spawned item, so thisIndex matches the item's position in
                // cheatItems.
                menuItem.thisIndex = i;
                menuController.menuItems.Add(menuItem);
            }
            ++i;
        }

        initialized = true;
    }

    public void OnReturnButton()
    {
        menuController.InitializeSelection();
        ScreenManager.Instance.Pop<CheatListScreen>();

    }


}
