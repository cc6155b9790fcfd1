using System;
using System.Collections;
using System.Net;
using UnityEngine;

/// <summary>
/// HTTP requests of the web services (gift codes, red envelopes, download address). The answer
/// comes on the game thread through the game's coroutine manager: the status is OK with the body,
/// or NotFound with the error text when the request failed.
/// </summary>
public static class HttpUtils
{
    public static bool CheckURLHead(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Fetches the url on the runner's coroutines (the game's coroutine manager by default).</summary>
    public static void RequestGet(string url, Action<HttpStatusCode, string> onComplete, MonoBehaviour runner = null)
    {
        MonoBehaviour manager = runner != null ? runner : CGameWorld.GetCoroutineManager();
        if (manager == null || !CheckURLHead(url))
        {
            if (onComplete != null)
            {
                onComplete(HttpStatusCode.NotFound, "no request");
            }
            return;
        }

        manager.StartCoroutine(Get(url, onComplete));
    }

    static IEnumerator Get(string url, Action<HttpStatusCode, string> onComplete)
    {
        WWW www = new WWW(url);
        yield return www;

        if (onComplete == null)
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            onComplete(HttpStatusCode.NotFound, www.error);
        }
        else
        {
            onComplete(HttpStatusCode.OK, www.text);
        }
    }
}
