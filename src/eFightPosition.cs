/// <summary>Fighting position of a hero. The value n is also the text key HERO_HOR_n.</summary>
public enum eFightPosition
{
    Tank,
    DPS,
    Healer,
}
