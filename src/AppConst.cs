/*
 * Holds the file suffix of asset bundles and the folder they live in.
 */
using UnityEngine;

public class AppConst
{
    public const string ABPostfix = ".unity3d";

    public static string AssetBundleDir
    {
        get { return Application.streamingAssetsPath; }
    }
}
