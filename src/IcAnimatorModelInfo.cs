/// <summary>
/// The animator controller of one model, as exported to the animator info json: its name, the
/// controller asset path and its states.
/// </summary>
public class IcAnimatorModelInfo
{
    public string name;
    public string path;
    public IcAnimatorStateInfo[] states;

    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        if (states == null)
        {
            return null;
        }
        foreach (IcAnimatorStateInfo info in states)
        {
            if (info != null && info.eState == eState)
            {
                return info;
            }
        }
        return null;
    }

    public IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo()
    {
        return new IcRuntimeAnimatorControllerInfo(this);
    }
}
