/*
 * Checks a remote version manifest against the locally stored one and, when the server is newer,
 * downloads changed asset files into a folder named after the server version. Awake reads the
 * local version; StartPatching runs Process, which fetches the server version and, if the local
 * one compares lower, moves the old version folder, runs DownloadPatchFiles and rewrites the local
 * version file unless m_bPatchFailed was set. DownloadPatchFiles lists what PatchList.Compare
 * reports as new or older, and DownloadAssets fetches each file, checks its length and MD5, writes
 * it and updates the local manifest. PatchVersion, PatchData and PatchList hold and serialize the
 * manifest JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.IO;
using LitJson;
using UnityEngine.Networking;

public class Patching : MonoBehaviour
{
    /// <summary>
    /// Callback given to StartPatching; Process calls it when the version fetch fails and again on
    /// its normal exit, whether or not asset downloads succeeded.
    /// </summary>
    public delegate void OnPatchFinished();
    //Config Value
    protected string FileRootPath
    {
        get
        {
            // The trailing slash lets every local path be built by plain concatenation, e.g. root
            // + version.manifest.
            return Application.persistentDataPath + "/";
        }
    }
    protected string VerFileName
    {
        get { return "version.manifest"; }
    }
    protected string ResURL
    {
        get
        {
            // Base URL can be overridden through the ResURL PlayerPrefs key; it must end in a
            // slash because file names are appended directly.
            return PlayerPrefs.GetString("ResURL", "http://203.0.113.10:8080/static/version/");
        }
    }
    protected string PatchName
    {
        get { return "project.manifest"; }
    }

    /// <summary>
    /// Read from disk in Awake; with no file it is product 0.0.0 build 0, so a server version with
    /// a higher product version compares newer.
    /// </summary>
    protected PatchVersion m_LocalVersion;
    /// <summary>
    /// Assigned only after a successful version download; UpdateVersionFile and DownloadAssets read
    /// it afterwards.
    /// </summary>
    protected PatchVersion m_ServerVersion;
    /// <summary>
    /// Assets already on disk, loaded from project.manifest and re-saved after each successfully
    /// written file.
    /// </summary>
    private PatchList m_kLocal = new PatchList();
    /// <summary>
    /// Server manifest; DownloadAssets looks up each file's name, MD5 and size here.
    /// </summary>
    private PatchList m_kLatest = new PatchList();
    /// <summary>
    /// Set by either download stage on error; it blocks UpdateVersionFile, so the stored version
    /// stays old and a later run compares lower again.
    /// </summary>
    private bool m_bPatchFailed;

    /// <summary>
    /// The version file is read as big-endian UTF-16, the same encoding UpdateVersionFile writes.
    /// </summary>
    private void Awake()
    {
        if(File.Exists(FileRootPath + VerFileName))
        {
            //打印文件目录
            AppFacade.Instance.LogMgr.Log(FileRootPath + VerFileName);
            StreamReader kReader = new StreamReader(FileRootPath + VerFileName, System.Text.Encoding.BigEndianUnicode);
            string strReadContent = kReader.ReadToEnd();
            kReader.Close();
            m_LocalVersion = new PatchVersion(strReadContent);
        }
        else
        {
            //没有文件
            m_LocalVersion = new PatchVersion(string.Empty);
        }
    }

    public void StartPatching(OnPatchFinished kPatchCb)
    {
        StartCoroutine(this.Process(kPatchCb));
    }

    /// <summary>
    /// The while(true) loop runs at most once: success breaks out and an error exits the coroutine,
    /// so there is no retry.
    /// </summary>
    IEnumerator Process(OnPatchFinished kCallback)
    {
        //version
        while (true)
        {
            UnityWebRequest kWebRequest = UnityWebRequest.Get(ResURL + VerFileName);
            // Yielding the send operation suspends the coroutine until the request completes; the
            // isDone loop below is an extra wait.
            yield return kWebRequest.SendWebRequest();

            while (!kWebRequest.isDone)
                yield return null;

            bool bHasErr = kWebRequest.isNetworkError || kWebRequest.isHttpError;
            string strErrInfo = string.Empty;
            
            if(!bHasErr)
            {
                if (kWebRequest.downloadHandler != null)
                {
                    m_ServerVersion = new PatchVersion(kWebRequest.downloadHandler.text);
                }
                else
                {
                    bHasErr = true;
                    strErrInfo = "DownloadHander is Null";
                }
            }
            else
            {
                strErrInfo = kWebRequest.error;
            }

            // The request is released before the error branch so both outcomes free it.
            kWebRequest.Dispose();
            kWebRequest = null;

            if(bHasErr)
            {
                AppFacade.Instance.LogMgr.LogError(strErrInfo);
                if(kCallback != null)
                    kCallback();
                yield break;
            }
            break;
        }
       
        // Negative means the server is newer, e.g. local 1.0.0 build 5 against server 1.0.0 build
        // 7 has equal product versions and 5 < 7.
        if(m_LocalVersion.Compare(m_ServerVersion) < 0)
        {
            // Renames the current version folder to the new version's name so unchanged assets
            // stay in place and only changed files are rewritten into it.
            if(Directory.Exists(FileRootPath + m_LocalVersion.ToString()))
                Directory.Move(FileRootPath + m_LocalVersion.ToString(), FileRootPath + m_ServerVersion.ToString());

            // Steps the nested coroutine by hand, waiting one frame per step and discarding the
            // values it yields.
            IEnumerator iter = DownloadPatchFiles();
            while (iter.MoveNext())
                yield return null;

            if (!m_bPatchFailed)
                UpdateVersionFile();
            yield return null;
        }

        if(kCallback != null)
            kCallback();
        yield return null;
    }

    /// <summary>
    /// Overwrites the local version file with the server version as JSON in big-endian UTF-16.
    /// </summary>
    protected void UpdateVersionFile()
    {
        StreamWriter kWriter = new StreamWriter(new FileStream(FileRootPath + VerFileName, FileMode.Create), 
            System.Text.Encoding.BigEndianUnicode);
        kWriter.AutoFlush = true;
        kWriter.Write(m_ServerVersion.SaveStream());
        kWriter.Close();
    }

    IEnumerator DownloadPatchFiles()
    {
        // A missing local manifest gives an empty list, so every server asset counts as new.
        m_kLocal.InitFromFile(FileRootPath + PatchName);
        while (true)
        {
            UnityWebRequest kWebRequest = UnityWebRequest.Get(ResURL + PatchName);
            yield return kWebRequest.SendWebRequest();
            while (!kWebRequest.isDone)
                yield return null;

            bool bHasErr = kWebRequest.isNetworkError || kWebRequest.isHttpError;
            string strErrInfo = string.Empty;

            if (!bHasErr)
            {
                if(kWebRequest.downloadHandler != null)
                {
                    m_kLatest.Init(kWebRequest.downloadHandler.text);
                }
                else
                {
                    bHasErr = true;
                    strErrInfo = "DownloadHander is Null";
                }
            }
            else
            {
                strErrInfo = kWebRequest.error;
            }

            kWebRequest.Dispose();
            kWebRequest = null;
            if (bHasErr)
            {
                AppFacade.Instance.LogMgr.LogError(strErrInfo);
                // Process still reaches its final callback after this failure because only this
                // nested coroutine exits.
                m_bPatchFailed = true;
                yield break;
            }
            break;
        }

        // Names present on the server but absent locally, or held locally with an older version.
        List<string> kUpdateList = m_kLocal.Compare(m_kLatest);
        if (kUpdateList.Count > 0)
        {
            IEnumerator iter = this.DownloadAssets(kUpdateList);
            // Unlike Process, this forwards iter.Current, so DownloadAssets' yields pass up
            // unchanged.
            while (iter.MoveNext())
                yield return iter.Current;
        }
        yield return null;
    }

    /// <summary>
    /// Treats kFileList as a queue, always taking index 0 and removing it once handled. GetResponse
    /// is a blocking HttpWebRequest call; only the body read yields between chunks.
    /// </summary>
    IEnumerator DownloadAssets(List<string> kFileList)
    {
        string savePath = FileRootPath + m_ServerVersion.ToString() + "/";
        while (kFileList.Count > 0)
        {
            string strFileName = kFileList[0];
            HttpWebRequest kHttpWebRequest = WebRequest.Create(ResURL + strFileName) as HttpWebRequest;
            if (kHttpWebRequest == null)
            {
                AppFacade.Instance.LogMgr.Log("Get WebRequest Failed");
                yield break;
            }
            //关闭keepAlived
            kHttpWebRequest.KeepAlive = false;
            Stream kHttpStream = null;
            HttpWebResponse kHttpWebResponse = null;
            try
            {
                kHttpWebResponse = kHttpWebRequest.GetResponse() as HttpWebResponse;
                if(kHttpWebResponse == null)
                {
                    AppFacade.Instance.LogMgr.Log("Get Response Failed!");
                    continue;
                }
                kHttpStream = kHttpWebResponse.GetResponseStream();
            }
            catch (Exception e)
            {
                // A failure to obtain a response marks the patch failed and stops the loop,
                // leaving the remaining names unprocessed.
                AppFacade.Instance.LogMgr.LogError(strFileName + ": " + e.Message);
                m_bPatchFailed = true;
                if(kHttpWebResponse != null)
                    kHttpWebResponse.Close();
                kHttpWebResponse = null;

                if(kHttpStream != null)
                {
                    kHttpStream.Close();
                    kHttpStream.Dispose();
                }
                kHttpWebRequest.Abort();
                kHttpWebRequest = null;
                break;
            }
            if(kHttpWebResponse == null || kHttpStream == null)
            {
                yield break;
            }
            PatchData kPatchData = null;
            // Names with no server manifest entry are not written but are still removed from the
            // queue below.
            m_kLatest.PatchDataList.TryGetValue(strFileName, out kPatchData);
            if(kPatchData != null)
            {
                string strFilePath = savePath + kPatchData.Name;
                // Rejects manifest names resolving outside savePath, such as ones with ../
                // segments, and drops them without marking failure.
                if (!IsInsideFolder(savePath, strFilePath))
                {
                    AppFacade.Instance.LogMgr.LogError("Patch file outside of save path: " + kPatchData.Name);
                    kFileList.RemoveAt(0);

                    kHttpStream.Close();
                    kHttpStream.Dispose();
                    kHttpWebResponse.Close();

                    kHttpWebRequest = null;
                    continue;
                }

                string strName = kPatchData.Name;
                strName = strName.Replace("\\", "/");

                // Replace swaps one character for one, so iIdx is also valid on the original Name,
                // e.g. ui\main.ab gives iIdx 2 and the folder savePath + ui.
                int iIdx = strName.LastIndexOf("/");
                string strFullPath = string.Empty;
                if(iIdx != -1)
                {
                    strFullPath = savePath + kPatchData.Name.Substring(0, iIdx);
                }
                else
                {
                    strFullPath = savePath;
                }

                if (!Directory.Exists(strFullPath))
                {
                    Directory.CreateDirectory(strFullPath);
                }
                
                // ContentLength is -1 when the server sends no length, in which case the manifest
                // size is used instead.
                int iContentLen = kHttpWebResponse.ContentLength < 0 ? kPatchData.Size : (int)kHttpWebResponse.ContentLength;

                int iOffset = 0;
                byte[] buffer = new byte[iContentLen];

                while(iContentLen > 0)
                {
                    int iReadLen = 0;
                    try
                    {
                        // Asks for all remaining bytes at offset iOffset; the two always add up to
                        // the buffer length, so the read stays in bounds.
                        iReadLen = kHttpStream.Read(buffer, iOffset, iContentLen);
                    }
                    catch (IOException)
                    {
                        // the connection dropped
                    }
                    // An IOException leaves iReadLen at 0, ending the loop just like end of
                    // stream.
                    if (iReadLen == 0)
                        break;

                    iContentLen -= iReadLen;
                    iOffset += iReadLen;

                    AppFacade.Instance.LogMgr.Log("Read Length " + iReadLen.ToString());
                    yield return null;
                }

                // Leftover bytes or a hash mismatch mark failure and clear kPatchData so the local
                // entry is not updated; the loop still moves to the next file.
                if (iContentLen > 0 || !IsMD5Matched(buffer, kPatchData.MD5))
                {
                    AppFacade.Instance.LogMgr.LogError("Patch file incomplete or corrupt: " + kPatchData.Name);
                    m_bPatchFailed = true;
                    kPatchData = null;
                }
                else
                {
                    using (var kWriter = new BinaryWriter(new FileStream(strFilePath, FileMode.Create), System.Text.Encoding.BigEndianUnicode))
                        kWriter.Write(buffer);
                }
            }

            // The local manifest is saved after each good file, so completed files stay recorded
            // if a later one fails.
            if (kPatchData != null)
                m_kLocal.Update(strFileName, kPatchData);
            kFileList.RemoveAt(0);

            kHttpStream.Close();
            kHttpStream.Dispose();
            kHttpWebResponse.Close();
            
            kHttpWebRequest = null;
        }
    }

    /// <summary>
    /// Hashes the buffer, formats it as hex without dashes (bytes 0A FF become 0AFF) and compares
    /// it with the manifest value ignoring case.
    /// </summary>
    private static bool IsMD5Matched(byte[] buffer, string strMD5)
    {
        using (var kMD5 = System.Security.Cryptography.MD5.Create())
            return BitConverter.ToString(kMD5.ComputeHash(buffer)).Replace("-", "").Equals(strMD5, StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsInsideFolder(string strBase, string strPath)
    {
        string strFullBase = Path.GetFullPath(strBase);
        if (!strFullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            strFullBase += Path.DirectorySeparatorChar;
        string strFullPath = Path.GetFullPath(strPath);
        return strFullPath.StartsWith(strFullBase, StringComparison.Ordinal);
    }
}

/// <summary>
/// Version triple of build number, product version and engine version, read from or written to
/// manifest JSON.
/// </summary>
public class PatchVersion
{
    private int m_Version;
    private string m_ProductVersion;
    private string m_EngineVersion;
    public PatchVersion(string strContent)
    {
        if(string.IsNullOrEmpty(strContent))
        {
            m_Version = 0;
            m_ProductVersion = "0.0.0";
            m_EngineVersion = "0.0";
        }
        else
        {
            JsonData kData = JsonMapper.ToObject(strContent);
            // Expects keys version, productVersion and engineVersion; version must parse as an
            // integer.
            m_Version = int.Parse(kData["version"].ToString());
            m_ProductVersion = kData["productVersion"].ToString();
            m_EngineVersion = kData["engineVersion"].ToString();
        }
    }

    public PatchVersion(int iVer, string strProductVer, string strEngineVer)
    {
        m_Version = iVer;
        m_ProductVersion = strProductVer;
        m_EngineVersion = strEngineVer;
    }

    /// <summary>
    /// Also serves as the per-version folder name, e.g. product 1.2.0 and build 7 give 1.2.0.7.
    /// </summary>
    public override string ToString()
    {
        return m_ProductVersion + "." + m_Version.ToString();
    }

    public JsonData ConverToJsonData()
    {
        JsonData kData = new JsonData
        {
            ["version"] = m_Version,
            ["productVersion"] = m_ProductVersion,
            ["engineVersion"] = m_EngineVersion
        };
        return kData;
    }

    public string SaveStream()
    {
        JsonData kData = ConverToJsonData();
        return kData.ToJson();
    }

    /// <summary>
    /// Orders by product version through System.Version, then by build number; 1.2.0 against 1.10.0
    /// compares 2 with 10 numerically and returns negative.
    /// </summary>
    public int Compare(PatchVersion other)
    {
        int iCmp = new Version(m_ProductVersion).CompareTo(new Version(other.ProductVersion));
        if(iCmp != 0)
        {
            return iCmp;
        }
        return m_Version.CompareTo(other.VersionID);
    }

    public int VersionID
    {
        get { return m_Version; }
    }

    public string ProductVersion
    {
        get { return m_ProductVersion; }
    }

    public string EngineVersion { get { return m_EngineVersion; } }
}

/// <summary>
/// One manifest asset entry: name, expected MD5 and byte size, plus the version of the manifest it
/// was read from, which PatchList.Compare uses.
/// </summary>
public class PatchData
{
    private PatchVersion m_Version;
    private string m_Name;
    private string m_MD5;
    private int m_Size;
    private bool m_Valid;
    public PatchData(string strName, JsonData kData, PatchVersion kVersion)
    {
        m_Name = strName;
        m_Version = kVersion;
        m_MD5 = kData["md5"].ToString();
        m_Size = int.Parse(kData["size"].ToString());
        // No other code changes m_Valid, so every constructed entry passes Init's Valid check.
        m_Valid = true;
    }

    /// <summary>
    /// Writes only md5 and size; the name becomes the JSON key and the version belongs to the
    /// enclosing manifest.
    /// </summary>
    public JsonData ConverToJsonData()
    {
        JsonData kData = new JsonData
        {
            ["md5"] = m_MD5,
            ["size"] = m_Size
        };
        return kData;
    }

    public bool Valid
    {
        get { return m_Valid; }
    }

    public string Name
    {
        get { return m_Name; }
    }

    public PatchVersion Version
    {
        get { return m_Version; }
    }

    public string MD5
    {
        get { return m_MD5; }
    }

    public int Size
    {
        get { return m_Size; }
    }
}

/// <summary>
/// One project manifest: a version plus a map from asset name to PatchData, loaded from file or
/// text and saved back to the file it came from.
/// </summary>
public class PatchList
{
    private PatchVersion m_Version;
    private string m_strFileName;
    private Dictionary<string, PatchData> m_PatchDataList = new Dictionary<string, PatchData>();
    
    public void InitFromFile(string strFileName)
    {
        m_strFileName = strFileName;
        string strContent = string.Empty;
        if(File.Exists(strFileName))
        {
            StreamReader kReader = new StreamReader(strFileName, System.Text.Encoding.BigEndianUnicode);
            strContent = kReader.ReadToEnd();
            kReader.Close();
        }

        Init(strContent);
    }

    /// <summary>
    /// Returns the summed size of entries added; empty text yields a zero version, no entries and
    /// 0.
    /// </summary>
    public int Init(string strContent)
    {
        int iSize = 0;
        if (string.IsNullOrEmpty(strContent))
        {
            m_Version = new PatchVersion(0, "0", "0");
            return iSize; 
        }

        JsonData kJsonData = JsonMapper.ToObject(strContent);
        int iVersion = int.Parse(kJsonData["version"].ToString());
        string strProductVersion = kJsonData["productVersion"].ToString();
        string strEngineVersion = kJsonData["engineVersion"].ToString();

        m_Version = new PatchVersion(iVersion, strProductVersion, strEngineVersion);

        JsonData kAssetsData = kJsonData["assets"];
        if(kAssetsData == null)
        {
            return iSize;
        }

        foreach(string strKey in kAssetsData.Keys)
        {
            JsonData kData = kAssetsData[strKey];
            // Entries with an empty name or null data are skipped.
            if (string.IsNullOrEmpty(strKey) || kData == null)
                continue;

            PatchData kPatchData = new PatchData(strKey, kData, m_Version);
            if(kPatchData.Valid)
            {
                m_PatchDataList.Add(kPatchData.Name, kPatchData);
                iSize += kPatchData.Size;
            }
        }
        return iSize;
    }

    /// <summary>
    /// Names only in this list are ignored; since entries carry their manifest's version, local
    /// entries at build 5 against server entries at build 7 list every shared name.
    /// </summary>
    public List<string> Compare(PatchList kInData)
    {
        List<string> arrUpdateList = new List<string>();
        foreach (var item in kInData.PatchDataList)
        {
            PatchData kTarget = null;
            m_PatchDataList.TryGetValue(item.Key, out kTarget);
            if(kTarget == null)
            {
                arrUpdateList.Add(item.Key);
            }else if(kTarget.Version.Compare(item.Value.Version) < 0)
            {
                arrUpdateList.Add(item.Key);
            }
        }
        return arrUpdateList;
    }

    /// <summary>
    /// Replaces one entry, adopts its version as the list version and rewrites the whole file at
    /// once.
    /// </summary>
    public void Update(string key, PatchData value)
    {
        AppFacade.Instance.LogMgr.Log("Patch List Update: " + m_strFileName);
        m_PatchDataList[key] = value;
        m_Version = value.Version;
        Save();
    }

    /// <summary>
    /// Rebuilds the JSON from the version fields plus an assets object keyed by name and overwrites
    /// m_strFileName in big-endian UTF-16, the encoding InitFromFile reads.
    /// </summary>
    public void Save()
    {
        if(m_Version == null)
        {
            AppFacade.Instance.LogMgr.Log("Json Data is null");
            return;
        }
        JsonData kData = m_Version.ConverToJsonData();
        kData["assets"] = new JsonData();
        foreach(var item in m_PatchDataList)
        {
            kData["assets"][item.Key] = item.Value.ConverToJsonData();
        }
        StreamWriter kWriter = new StreamWriter(new FileStream(m_strFileName, FileMode.Create), System.Text.Encoding.BigEndianUnicode);
        kWriter.AutoFlush = true;
        kWriter.Write(kData.ToJson());
        kWriter.Close();
    }

    public Dictionary<string, PatchData> PatchDataList
    {
        get { return m_PatchDataList; }
    }
}
