/// <summary>Attribute index of the transform level checked before a hero advances (the slot IPD calls MINGKE_EFFECT).</summary>
public enum EAttributeIndex
{
    ATTR_CHANGE = (int)IPD.MINGKE_EFFECT,
}
