/// <summary>
/// Init stages: Initialized is 0, then loading, ending in loaded_success or loaded_fail.
/// </summary>
public enum eInitProcess
{
    Initialized,
    loading,
    loaded_success,
    loaded_fail,
}
