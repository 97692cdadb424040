/*
 * Forwards a shake request and its number to the Android activity's Onshake method, doing nothing
 * off Android or when the "shake" preference is 2 (unset counts as 1).
 */
using UnityEngine;

public class ShakeDemo : MonoBehaviour {

    public void Onshake(int num)
    {
        if(PlayerPrefs.GetInt("shake",1) == 2)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Onshake", num);
            }
        }
    }
}
