/// <summary>Length limits of a role name, counted in the server's encoding.</summary>
public enum Define
{
    MIN_NAME_LENGTH = 2,
    MAX_NAME_LENGTH = 12,
}
