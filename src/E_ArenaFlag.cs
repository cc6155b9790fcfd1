/// <summary>Values of the arena flag attribute.</summary>
public enum E_ArenaFlag
{
    E_ArenaFlag_Opponent = 1,
    E_ArenaFlag_Opponent_Show = 2,
}
