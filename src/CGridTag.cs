/// <summary>
/// The block bits a cell of the grid graph can carry; a cell with no bit set is walkable.
/// </summary>
public class CGridTag
{
    /// <summary>
    /// Blocked by a dynamic obstacle collider (a trap's air wall).
    /// </summary>
    public const uint BLOCK_COLLIDER = 1;
}
