/*
 * Loads asset bundles by resource name. Each name becomes a lowercase path under
 * AppConst.AssetBundleDir with AppConst.ABPostfix appended, and the result is cached in
 * m_kWeakRefList, so a bundle that is still alive is reused. The sync and async paths mirror each
 * other: a top-level load first loads every dependency the manifest lists, passing bDepLoad as
 * true, then fetches the bundle bytes through Decryption and creates the bundle from memory.
 * HasManifest reads the manifest lazily, and the async coroutines hand results back through
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : Manager
{
    public delegate void OnAsyncCallback(params object[] kArgs);
    protected delegate void OnAssetBundleFileCheckCallback(bool bRetVal, AssetBundle kAssetBundle);

    private AndroidJavaObject m_AndroidJavaObject = null;
    private AssetBundleManifest m_Manifest;
    /// <summary>
    /// Keyed by the full path from GetAssetbundleFullName; a failed load stores a reference to
    /// null, so the next request for that path tries again.
    /// </summary>
    private Dictionary<string, WeakReference> m_kWeakRefList = new Dictionary<string, WeakReference>();

    /// <summary>
    /// Chains LoadAsync with LoadAllAssetsAsync; kCallback receives the finished
    /// AssetBundleRequest, or null when the bundle could not be loaded.
    /// </summary>
    public IEnumerator LoadAllAsync(string strResName, OnAsyncCallback kCallback)
    {
        AssetBundleRequest kABRequest = null;
        AssetBundle kABObj = null;
        var iter = LoadAsync(strResName, kArgs => kABObj = kArgs[0] as AssetBundle);
        // Forwarding the nested iterator's yields lets Unity's coroutine runner wait on the async
        // operations it returns.
        while (iter.MoveNext())
            yield return iter.Current;

        if (null != kABObj)
        {
            kABRequest = kABObj.LoadAllAssetsAsync();
            yield return kABRequest;
        }

        if (kCallback != null)
        {
            kCallback(kABRequest);
        }

        yield return null;
    }

    public IEnumerator LoadAsync(string strResName, OnAsyncCallback kCallback, bool bDepLoad = false)
    {
        AssetBundle kABObj = null;
        string strFullName = GetAssetbundleFullName(strResName);
        WeakReference kWeakRef = null;
        if (m_kWeakRefList.TryGetValue(strFullName, out kWeakRef))
        {
            kABObj = kWeakRef.Target as AssetBundle;
        }

        if (null == kABObj)
        {
            var iter = IsAssetBundleFileExistsASync(strFullName, bDepLoad, (bRetVal, kAB) => kABObj = kAB);
            while (iter.MoveNext())
                yield return iter.Current;
            m_kWeakRefList[strFullName] = new WeakReference(kABObj);
        }

        if (kCallback != null)
        {
            kCallback(kABObj);
        }

        yield return null;
    }

    protected IEnumerator LoadDependenciesASync(string strResName)
    {
        if (!HasManifest())
            yield break;

        strResName = GetAssetBundleRelativeName(strResName);
        // GetAllDependencies already includes indirect dependencies, so each is loaded with
        // bDepLoad true and no further recursion is needed.
        string[] depNames = m_Manifest.GetAllDependencies(strResName);

        //异步加载资源，如何保证资源加载的先后顺序呢，目前只能先加载依赖，再加载自身
        for (int i = 0; i < depNames.Length; ++i)
        {
            // Each dependency finishes before the next starts, so all are in memory before the
            // caller builds its own bundle.
            var iter = LoadAsync(depNames[i], null, true);
            while (iter.MoveNext())
                yield return iter.Current;
        }

        yield return null;
    }

    protected IEnumerator IsAssetBundleFileExistsASync(string strFullPath, bool bDepLoad, OnAssetBundleFileCheckCallback kCallback)
    {
        if (!bDepLoad)
        {
            string strResName = strFullPath.Replace(AppConst.AssetBundleDir + "/",string.Empty);
            var iter = LoadDependenciesASync(strResName);
            while (iter.MoveNext())
                yield return iter.Current;
        }

        bool bRetVal = false;
        AssetBundle kABObj = null;
        byte[] decryptedData = Decryption(strFullPath);
        if (decryptedData != null)
        {
            AssetBundleCreateRequest kRequest = AssetBundle.LoadFromMemoryAsync(decryptedData);
            yield return kRequest;
            if (null != kRequest.assetBundle)
            {
                kABObj = kRequest.assetBundle;
            }

            if (null != kABObj)
            {
                bRetVal = true;
            }
        }
        if (kCallback != null)
        {
            kCallback(bRetVal, kABObj);
        }
        yield return null;
    }

    public AssetBundle LoadSync(string strResName, bool bDepLoad = false)
    {
        AssetBundle kABObj = null;
        string strFullName = GetAssetbundleFullName(strResName);
        WeakReference kWeakRef = null;
        if (m_kWeakRefList.TryGetValue(strFullName, out kWeakRef))
        {
            kABObj = kWeakRef.Target as AssetBundle;
        }

        if (null == kABObj)
        {
            IsAssetBundleFileExistsSync(strFullName, bDepLoad, ref kABObj);
            m_kWeakRefList[strFullName] = new WeakReference(kABObj);
        }

        return kABObj;
    }

    protected void LoadDependenciesSync(string strResName)
    {
        if (!HasManifest())
            return;

        strResName = GetAssetBundleRelativeName(strResName);
        string[] depNames = m_Manifest.GetAllDependencies(strResName);

        for ( int i = 0; i < depNames.Length; ++i )
        {
            if ( string.IsNullOrEmpty(depNames[i]))
            {
                continue;
            }
            LoadSync(depNames[i], true);
        }
    }

    /// <summary>
    /// The return value reports that the file exists and its bytes were fetched, not that a bundle
    /// was built; LoadSync ignores it and checks kABObj instead.
    /// </summary>
    protected bool IsAssetBundleFileExistsSync(string strFileName, bool bDepLoad, ref AssetBundle kABObj)
    {
        if (!bDepLoad)
        {
            string strResName = strFileName.Replace(AppConst.AssetBundleDir + "/", string.Empty);
            LoadDependenciesSync(strResName);
        }

        //需要解密
        bool bRetVal = PathUtils.IsFileExists(strFileName);
        if (bRetVal)
        {
            byte[] decryptedData = Decryption(strFileName);
            if (decryptedData == null)
                return false;
            kABObj = AssetBundle.LoadFromMemory(decryptedData);
        }
        

        return bRetVal;
    }

    /// <summary>
    /// Keeps the manifest once loaded; while the file is missing or unreadable, every call checks
    /// again and returns false, and loads then go ahead without dependencies.
    /// </summary>
    protected bool HasManifest()
    {
        if(null == m_Manifest)
        {
            //本地manifest

            bool bManifestExits = PathUtils.IsFileExists(AppConst.AssetBundleDir + "/StreamingAssets");

            if ( bManifestExits )
            {
                AssetBundle mainBundle = AssetBundle.LoadFromFile(AppConst.AssetBundleDir + "/StreamingAssets");

                if (mainBundle == null)
                    return false;

                m_Manifest = mainBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
        }

        if (null == m_Manifest)
            return false;

        return true;
    }

    /// <summary>
    /// Example: "UI/Main" becomes AssetBundleDir + "/ui/main" plus the postfix, lowercased with the
    /// name; a name already containing the postfix anywhere gets no second one.
    /// </summary>
    protected string GetAssetbundleFullName(string strResName)
    {
        int iPos = strResName.LastIndexOf(AppConst.ABPostfix);
        if (iPos == -1)
        {
            strResName += AppConst.ABPostfix;
        }

        string strFullName = AppConst.AssetBundleDir + "/" + strResName.ToLower();
        
        AppFacade.Instance.LogMgr.Log(strFullName);
        
        return strFullName;
    }

    /// <summary>
    /// Uses the folder part as the bundle name: "Art\UI\icon.png" becomes AssetBundleDir +
    /// "/art/ui" plus the postfix.
    /// </summary>
    protected string GetAssetbundleFullNameDir(string strResName)
    {
        strResName = strResName.Replace("\\", "/");
        int iPos = strResName.LastIndexOf("/");

        if (iPos != -1)
        {
            strResName = strResName.Substring(0, iPos);
        }

        iPos = strResName.LastIndexOf(AppConst.ABPostfix);
        if (iPos == -1)
        {
            strResName += AppConst.ABPostfix;
        }


        string strFullName = AppConst.AssetBundleDir + "/" + strResName.ToLower();
        return strFullName;
    }

    protected string GetAssetBundleRelativeName(string strResName)
    {
        // Lowercases before the postfix is added, so unlike GetAssetbundleFullName the appended
        // postfix keeps its own case.
        strResName = strResName.Replace(Application.dataPath + "/", string.Empty);
        strResName = strResName.ToLower();

        int iPos = strResName.LastIndexOf(AppConst.ABPostfix);
        if (iPos == -1)
        {
            strResName += AppConst.ABPostfix;
        }

        return strResName;
    }

    /// <summary>
    /// Gets the bytes by calling LoadDataFromFile on the current Android activity, cached after the
    /// first call; returns null when there is no activity or no bytes come back.
    /// </summary>
    protected byte[] Decryption(string strFullPath)
    {
        byte[] decryptedData = null;
        if (null == m_AndroidJavaObject)
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if(null != UnityPlayer)
                m_AndroidJavaObject = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        if(null == m_AndroidJavaObject)
            return null;

        // The path must contain AppConst.AssetBundleDir, otherwise IndexOf returns -1 and
        // Substring throws.
        strFullPath = strFullPath.Substring(strFullPath.IndexOf(AppConst.AssetBundleDir));
        strFullPath = strFullPath.Replace(AppConst.AssetBundleDir + "/", string.Empty);
        AppFacade.Instance.LogMgr.Log(strFullPath);
        decryptedData = m_AndroidJavaObject.Call<byte[]>("LoadDataFromFile", new object[]{strFullPath});
        if (decryptedData == null || decryptedData.Length == 0)
            return null;
        return decryptedData;
    }
}
