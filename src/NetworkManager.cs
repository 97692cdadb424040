/*
 * Attaches an HttpNetworkHandler to its own GameObject on Awake, and DoPost hands the URL, body
 * and callback straight to it.
 */
using UnityEngine;

using UnityEngine.Assertions;

public class NetworkManager : MonoBehaviour
{
	HttpNetworkHandler mHttpNetworkHandler = null;

	void Awake()
	{
		if(null == mHttpNetworkHandler)
		{
			mHttpNetworkHandler = gameObject.AddComponent<HttpNetworkHandler>();
		}
	}

	public void DoPost(string strUrl, string strBody, object kCallbackFunc)
	{
		mHttpNetworkHandler.Request(strUrl, strBody, kCallbackFunc);
	}
}
