/*
 * Builds the phone screen's list of gaps for the selected level each time the screen is pushed,
 * and shows how many are completed. Initialize destroys earlier rows, spawns one row per GapData
 * and registers each row that has a ScrollableMenuItem with the menu controller under a running
 * index. The UICancel button resets the menu selection and pops the screen.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GapListScreen : PhoneUIScreen {
    [SerializeField] private GapListItem gapItemPrefab;
    [SerializeField] private List<GapListItem> gapItems;
    [SerializeField] private ScrollableMenuController menuController;
    [SerializeField] private Transform gapsContent;
    [SerializeField] private TMP_Text completedGapsDisplay;
    [SerializeField] private Color incompleteColor;
    [SerializeField] private Color completeColor;

    Level currentLevel;

    bool initialized = false;

    protected override void OnEnable() {
        base.OnEnable();
    }

    public override void OnPush() {
        base.OnPush();
        Initialize();
    }

    protected override void Update() {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnReturnButton();
        }
    }

    public void Initialize() {
        // The serialized list may arrive filled, so rows left from an earlier push are destroyed
        // first to avoid duplicates.
        if (gapItems == null) {
            gapItems = new List<GapListItem>();
        }
        else if (gapItems != null && gapItems.Count > 0) {
            foreach (GapListItem item in gapItems) {
                if (item.gameObject != null) {
                    Destroy(item.gameObject);
                }
            }
            gapItems.Clear();
        }
        // The menu's list is cleared in step with the rows so it never refers to destroyed items.
        menuController.menuItems.Clear();
        int gapIndex = 0;
        foreach (GapData gap in GameManager.Instance.selectedLevel.Gaps) {
            GapListItem newItem = Instantiate(gapItemPrefab, gapsContent).GetComponent<GapListItem>();
            newItem.Initialize(gap);
            gapItems.Add(newItem);
            ScrollableMenuItem thisItem = newItem.GetComponent<ScrollableMenuItem>();
            if (thisItem != null) {
                thisItem.scrollableController = menuController;
                // gapIndex counts every gap, even rows without a ScrollableMenuItem, so indices
                // follow gap order.
                thisItem.thisIndex = gapIndex;
                menuController.menuItems.Add(thisItem);
            }
            gapIndex++;
        }
        // Example: 7 saved gaps of 10 shows "7/10" in incompleteColor; at 10 or more it switches
        // to completeColor.
        completedGapsDisplay.text = GameManager.Instance.saver.CurrentGeneralLevelData.gaps.Count + "/" + GameManager.Instance.selectedLevel.Gaps.Length;
        if (GameManager.Instance.saver.CurrentGeneralLevelData.gaps.Count >= GameManager.Instance.selectedLevel.Gaps.Length) {
            completedGapsDisplay.color = completeColor;
        }
        else {
            completedGapsDisplay.color = incompleteColor;
        }
        currentLevel = GameManager.Instance.selectedLevel;
        initialized = true;
    }

    /// <summary>
    /// Public so a UI button can call it as well as the cancel input in Update.
    /// </summary>
    public void OnReturnButton() {
        menuController.InitializeSelection();
        ScreenManager.Instance.Pop<GapListScreen>();
    }
}
