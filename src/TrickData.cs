/*
 * Trick definition asset: display names, id, score, behaviour flags and the inputs that trigger
 * the trick. The values sit in private serialized fields, so they are set on the asset in the
 * inspector. They are exposed only through the read-only properties below, so other code can read
 * them but not reassign them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Trick", menuName = "Trick",order = 51)]
public class TrickData : ScriptableObject
{
    [SerializeField] private string displayName;
    [SerializeField] private string displayPrefix;
    [SerializeField] private int id;
    [SerializeField] private int score;
    [SerializeField] private bool holdable;
    [SerializeField] private bool interruptable;
    [SerializeField] private int interruptID;
    [SerializeField] private string interruptName;
    [SerializeField] private bool iterative;
    [SerializeField] private bool stanceDependant;
    [SerializeField] private string displayNameRFF;
    [SerializeField] private string displayNameLFF;

    // complete these vars if the trick isn't iterative
    [SerializeField] private ButtonInput.ButtonName button;
    [SerializeField] private DirectionInput.DirectionState[] directions;
    [SerializeField] private LookInput.DirectionState[] lookDirections;

    // this var is for specifying walk directions for iterative tricks ONLY. e.g. the grab tricks all use the same buttons but have different input directions
    [SerializeField] private string[] iterations;

    /// <summary>
    /// Getter-only properties with no setters; each returns its backing field directly.
    /// </summary>
    public string DisplayName => displayName;
    public string DisplayPrefix => displayPrefix;
    public int Id => id;
    public int Score => score;
    public bool Holdable => holdable;
    public bool Interruptable => interruptable;
    public int InterruptID => interruptID;
    public string InterruptName => interruptName;
    public bool Iterative => iterative;
    public bool StanceDependant => stanceDependant;

    public string DisplayNameRFF => displayNameRFF;
    public string DisplayNameLFF => displayNameLFF;

    public ButtonInput.ButtonName Button => button;
    public DirectionInput.DirectionState[] Directions => directions;
    public LookInput.DirectionState[] LookDirections => lookDirections;
    public string[] Iterations => iterations;
}
