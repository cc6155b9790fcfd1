using UnityEngine;

/// <summary>
/// How one kind of damage number is shown: text format, motion, colours and label outline.
/// </summary>
public class DamageEffect
{
    public string _format;
    public UITextEffect _effect;
    public Color _colorUp;
    public Color _colorDown;
    public UILabel.Effect _labelEffect;

    public DamageEffect(string format, UITextEffect effect, Color colorUp, Color colorDown, UILabel.Effect labelEffect)
    {
        _format = format;
        _effect = effect;
        _colorUp = colorUp;
        _colorDown = colorDown;
        _labelEffect = labelEffect;
    }
}
