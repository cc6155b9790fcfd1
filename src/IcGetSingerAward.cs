using UnityEngine;

/// <summary>
/// The reward popup for a single reward.
/// </summary>
public class IcGetSingerAward : IcGetAward
{
    public new const string VIEW_NAME = "getsingeraward";

    public static new IcGetSingerAward CreateInstance()
    {
        return Create<IcGetSingerAward>(VIEW_NAME);
    }
}
