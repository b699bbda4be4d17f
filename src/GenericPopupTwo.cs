/// <summary>
/// Phone popup with two buttons; GenericPopupPhone's Init and button handlers serve it as they are.
/// </summary>
public class GenericPopupTwo : GenericPopupPhone
{
}
