/// <summary>
/// One effect of a cheat. CheatController applies and disables the ICheatEffect components on a
/// CheatData's effects object.
/// </summary>
public interface ICheatEffect
{
    bool Applied { get; set; }

    void ApplyCheat();

    void DisableCheat();
}
