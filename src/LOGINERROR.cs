/// <summary>Login error codes, shown as the text LoginInError_n (the server uses 14 and 61 to 66).</summary>
public enum LOGINERROR
{
    LERR_ERROR_SELECT = 61,
    LERR_WRONG_NAME = 63,
    LERR_WRONG_NAME_HAVE_KEYWORDS = 64,
}
