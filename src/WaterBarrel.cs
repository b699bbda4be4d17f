/// <summary>
/// A Bumpable with no added behaviour; only its type sets it apart.
/// </summary>
public class WaterBarrel : Bumpable
{
}
