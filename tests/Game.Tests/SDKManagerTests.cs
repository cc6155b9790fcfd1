/*
 * Checks that SetSDKType keeps a value of 200 as ESDK_i_IAP but turns 201 and −1 into None.
 */
using UnityEngine;
using Xunit;

public class SDKManagerTests
{
    [Fact]
    public void SetSDKType_KeepsValuesUpTo200_AndTurnsOthersIntoNone()
    {
        SDKManager sdk = new GameObject("SDK Mgr").AddComponent<SDKManager>();

        sdk.SetSDKType(200);
        Assert.Equal(ESDKType.ESDK_i_IAP, sdk.m_eSDKType);

        sdk.SetSDKType(201);
        Assert.Equal(ESDKType.None, sdk.m_eSDKType);

        // Setting 10 first means the −1 call has to actively reset the type to None.
        sdk.SetSDKType(10);
        sdk.SetSDKType(-1);
        Assert.Equal(ESDKType.None, sdk.m_eSDKType);
    }
}
