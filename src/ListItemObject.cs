using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row data. ListItemObject shows only the name.
/// </summary>
public class ListItemData {
    public string name;
}
/// <summary>
/// Items that need a child item of their own (like a rider character or object that has rider characters in it) use this script
/// </summary>
public class ListItemObject : MonoBehaviour {
    public Text nameText;
    public ListItemData data;

    /// <summary>
    /// With nameText assigned, a null _data throws.
    /// </summary>
    public virtual void SetData(ListItemData _data) {
        data = _data;
        if (nameText != null) {
            nameText.text = _data.name;
        }
    }

    /// <summary>
    /// Subclasses that override Awake must call base to keep the click listener.
    /// </summary>
    protected virtual void Awake() {
        Button button = GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(OnButtonClick);
        }
    }
    protected virtual void Update() {
	}

    void OnButtonClick() {
        print("Clicked");
    }
}
