/*
 * Keeps currentInputGylphs matched to the player's last active controller, so button prompts can
 * use the right sprites. A Rewired callback, added in OnEnable and removed in OnDisable, refreshes
 * the choice and passes the new set to onControllerChanged listeners. Joysticks are told apart by
 * hardware type GUID through a table built in Start. Keyboards get the keyboard set, and other
 * controller types keep the previous one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Rewired;

public class GamepadInfo : MonoBehaviour
{
    Controller lastActiveController;
    Dictionary<System.Guid, string> controllerTypes;

    [HideInInspector]
    public string padType;

    //default
    public TMP_SpriteAsset currentInputGylphs;
    //all
    [SerializeField]
    private Dictionary<string, TMP_SpriteAsset> controllerGlyphs;

    //set in the inspector
    [SerializeField]
    private TMP_SpriteAsset switchProGlyphs;
    [SerializeField]
    private TMP_SpriteAsset xboxGlyphs;
    [SerializeField]
    private TMP_SpriteAsset playstationGlyphs;
    [SerializeField]
    private TMP_SpriteAsset keyboardGlyphs;

    PlayerActiveControllerChangedDelegate controllerChangedDelegate;

    public static event System.Action<TMP_SpriteAsset> onControllerChanged;

    private void OnEnable()
    {
        // Kept in a field so OnDisable removes the same delegate instance that was added.
        controllerChangedDelegate = new PlayerActiveControllerChangedDelegate(ControllerChangedDelegate);
        // Relies on GameManager's Awake having already fetched its Rewired player.
        GameManager.Instance.player.controllers.AddLastActiveControllerChangedDelegate(controllerChangedDelegate);
    }

    private void OnDisable()
    {
        GameManager.Instance.player.controllers.RemoveLastActiveControllerChangedDelegate(controllerChangedDelegate);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Built in Start, after OnEnable has registered the callback; until then controllerTypes
        // is null and every joystick is treated as an unknown type.
        controllerTypes = new Dictionary<System.Guid, string>
        {
            //ps, xbox controllers added to dictionary
            { new System.Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"), "xbox" },
            { new System.Guid("19002688-7406-4f4a-8340-8d25335406c8"), "xbox" },
            { new System.Guid("18189ebb-731f-4ce9-a982-fc80fcd766d9"), "ps"  },
            { new System.Guid("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb"), "ps"  },
            { new System.Guid("71dfe6c8-9e81-428f-a58e-c7e664b7fbed"), "ps"  },
            { new System.Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"), "ps"  },
            { new System.Guid("5286706d-19b4-4a45-b635-207ce78d8394"), "ps"  },
            { new System.Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819"), "pro"  },
            { new System.Guid("84054a74-6b31-4342-9286-67f2ca931127"), "pro"  },
        };
        RefreshGamepadInfo();
    }

    void ControllerChangedDelegate(Player player, Controller controller)
    {
        RefreshGamepadInfo();
        // Only controller changes raise the event; refreshes called from Start or GameManager
        // update the fields silently.
        if (onControllerChanged != null)
        {
            onControllerChanged(currentInputGylphs);
            
        }

    }


    public void RefreshGamepadInfo()
    {

        lastActiveController = GameManager.Instance.player.controllers.GetLastActiveController();
        if (lastActiveController!= null)
        {
            switch (lastActiveController.type)
            {
                case ControllerType.Joystick:
                    if (controllerTypes != null && controllerTypes.ContainsKey(lastActiveController.hardwareTypeGuid))
                    {
                        padType = controllerTypes[lastActiveController.hardwareTypeGuid];
                    }
                    else
                    {
                        // Unknown hardware falls back to the same label as the first two table
                        // entries.
                        padType = "xbox";
                    }

                    //determine glyph sets
                    if (padType == "ps")
                    {
                        currentInputGylphs = playstationGlyphs;
                    }
                    else if (padType == "xbox")
                    {
                        currentInputGylphs = xboxGlyphs;
                    }
                    else if (padType == "pro")
                    {
                        currentInputGylphs = switchProGlyphs;
                    }
                    else
                    {
                        // Fallback for any label outside the three handled above.
                        currentInputGylphs = keyboardGlyphs;
                    }
                    break;
                case ControllerType.Keyboard:
                    currentInputGylphs = keyboardGlyphs;
                    break;
                // Other controller types, such as a mouse, keep the previous glyph set and pad
                // label.
                default:
                    break;
            }
        }
    }
}
