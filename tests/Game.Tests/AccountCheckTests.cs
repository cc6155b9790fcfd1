/*
 * Checks the sign-in round trip two ways: a verifySession post made through UC.AccessProxy with
 * sorted pairs comes back with state code 1 and the account id, while a request signed under a
 * different key gets a reply containing code 10.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The platform's account check (UC.AccessProxy) against the sign-in service stand-in.</summary>
[Collection("2 jobs account check")]
public class AccountCheckTests
{
    [Fact]
    public void SignOfTheSortedPairsAndTheApiKey_IsAccepted_AndOneOfAnotherKeyIsRefused()
    {
        GameSession.Start();
        SortedDictionary<string, string> data = new SortedDictionary<string, string> { { "sid", "rival" }, { "game", "1" } };
        UC.JsonResponse ok = LitJson.JsonMapper.ToObject<UC.JsonResponse>(new UC.AccessProxy().doPost("account.verifySession", data));
        Assert.Equal(1, ok.state.code);
        Assert.Equal("rival", ok.data.accountId);

        // The signed string joins key=value pairs in key order (game before sid) with no separator
        // and appends a key; here that key is not the UC.UCConfig.apikey the service at 126 is
        // built with.
        string forged = "{\"id\":1,\"data\":{\"game\":\"1\",\"sid\":\"rival\"},\"sign\":\"" + CUtil.Md5("game=1sid=rival" + "another key") + "\"}";
        Assert.Contains("\"code\":10", new GameServer.SignInService(GameSession.Start().Store, UC.UCConfig.apikey, "ss").Verify(forged));
    }
}
