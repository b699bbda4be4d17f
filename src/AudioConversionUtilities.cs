/// <summary>
/// Converts between the linear 0..1 volume of the sliders and sources and the decibels of the
/// mixer. The floor is -80 dB, the mixer's silence, so the two are inverses down to it.
/// </summary>
public static class AudioConversionUtilities
{
    private const float minDecibel = -80f;

    // 0 dB gives 1, -20 dB gives 0.1, -80 dB gives 0.0001.
    public static float dbtoLinear(float db)
    {
        return (float)System.Math.Pow(10.0, db / 20.0);
    }

    // 1 gives 0 dB, 0.1 gives -20 dB; 0 and anything below 0.0001 give -80 dB.
    public static float linearToDecibel(float linear)
    {
        if (linear <= 0.0001f)
        {
            return minDecibel;
        }
        return (float)(20.0 * System.Math.Log10(linear));
    }
}
