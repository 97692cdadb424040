using System.Collections;
using LuaInterface;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Posts a body to a URL; the Lua callback gets the answer's text, or nil and the error.
/// </summary>
public class HttpNetworkHandler : MonoBehaviour
{
    public void Request(string strUrl, string strBody, object kCallbackFunc)
    {
        StartCoroutine(Post(strUrl, strBody, kCallbackFunc as LuaFunction));
    }

    private IEnumerator Post(string strUrl, string strBody, LuaFunction kCallback)
    {
        UnityWebRequest kWebRequest = UnityWebRequest.Post(strUrl, strBody);
        yield return kWebRequest.SendWebRequest();

        bool bHasErr = kWebRequest.isNetworkError || kWebRequest.isHttpError;
        if (kCallback != null)
        {
            if (bHasErr)
            {
                kCallback.Call(null, kWebRequest.error);
            }
            else
            {
                kCallback.Call(kWebRequest.downloadHandler.text);
            }
        }
        kWebRequest.Dispose();
    }
}
