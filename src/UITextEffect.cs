/// <summary>
/// How a floating text (IcUIText) moves: rising, in an arc, or shrinking from large.
/// </summary>
public enum UITextEffect
{
    LinearUp,
    Parabolic,
    Amplification1,
    Amplification2,
}
