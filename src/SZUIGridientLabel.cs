using UnityEngine;

/// <summary>
/// Label drawn with a vertical colour gradient, from colorUp at the top to colorDown at the
/// bottom.
/// </summary>
public class SZUIGridientLabel : UILabel
{
    public Color colorUp = Color.white;
    public Color colorDown = Color.white;
}
