using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//资源加载
public class ResourceManager : Manager
{
    /// <summary>
    /// Loads from Resources; with bInstantiate a GameObject is handed back as a new copy.
    /// </summary>
    public UnityEngine.Object Load(string strPath, bool bInstantiate)
    {
        return Instantiate(Resources.Load(strPath), strPath, bInstantiate);
    }

    public UnityEngine.Object Load(string strDir, string strName, Type kType, bool bInstantiate)
    {
        return Instantiate(Resources.Load(strDir + strName, kType), strDir + strName, bInstantiate);
    }

    private UnityEngine.Object Instantiate(UnityEngine.Object kObj, string strPath, bool bInstantiate)
    {
        if (null == kObj)
        {
            AppFacade.Instance.LogMgr.LogError("Load Resource Error: " + strPath);
            return null;
        }
        AppFacade.Instance.LogMgr.Log("Load Resource: " + strPath);
        return bInstantiate ? Instantiate(kObj) : kObj;
    }

    /// <summary>
    /// The text of the TextAsset, or null when there is none.
    /// </summary>
    public string LoadText(string strName)
    {
        TextAsset kText = Resources.Load<TextAsset>(strName);
        return null == kText ? null : kText.text;
    }

    /// <summary>
    /// Every TextAsset in the folder, or the one at the path.
    /// </summary>
    public TextAsset[] LoadTables(string strPath)
    {
        return Resources.LoadAll<TextAsset>(strPath);
    }

    /// <summary>
    /// The callback gets the AsyncOperation once the scene has loaded.
    /// </summary>
    public void LoadLevelAsync(string strScene, AssetBundleManager.OnAsyncCallback kCallback)
    {
        StartCoroutine(LoadLevelProcess(strScene, kCallback));
    }

    private IEnumerator LoadLevelProcess(string strScene, AssetBundleManager.OnAsyncCallback kCallback)
    {
        AsyncOperation kAsync = SceneManager.LoadSceneAsync(strScene);
        yield return kAsync;
        if (kCallback != null)
        {
            kCallback(kAsync);
        }
    }

    public void LoadLevel(string strScene)
    {
        SceneManager.LoadScene(strScene);
    }
}
