using UnityEngine;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System;
using System.Threading;

/// <summary>
/// Reads the store listing on a background thread and sets PlayerPrefs "update" to 1 when the
/// listed version is later than Application.version, otherwise 0.
/// </summary>
public class UpdateVersion : MonoBehaviour
{
    
    private string currentVersion = string.Empty;
    private string oldVersion;
    private float timer = 5;
    string matchedVersion = string.Empty;

    public string storeURL = "https://play.google.com/store/apps/details?id=com.PelneTia.tball";

    Thread athread;
    bool connected;
    bool hasCompare;

    void StartThread()
    {
        athread = new Thread(goThread);
        athread.IsBackground = true;
        athread.Start();
    }

    void Awake()
    {
        // Started in Awake so the download overlaps startup; Start still sets oldVersion before
        // the first Update reads it.
        StartThread();
    }

    // Use this for initialization
    void Start()
    {
        PlayerPrefs.SetInt("update", 0);
        oldVersion = Application.version;
        Debug.Log("oldVersion " + oldVersion);
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        // After 5 seconds an unfinished download is abandoned and the flag stays 0. .NET has no
        // Thread.Abort, so the thread is left to end in the background and its result is unused.
        if (timer <= 0 && athread.IsAlive && !hasCompare)
        {
            PlayerPrefs.SetInt("update", 0);
            hasCompare = true;
            Debug.Log("athread.Abort();");
        }

        if (connected && !hasCompare)
        {
            // Compared part by part as numbers. When the listed version is earlier, neither
            // branch runs, hasCompare stays false and the check repeats every frame.
            if (new Version(oldVersion).CompareTo(new Version(currentVersion)) < 0)
            {
                Debug.Log("oldVersion < currentVersion");
                Debug.Log("需要更新");
                hasCompare = true;
                PlayerPrefs.SetInt("update", 1);
            }
            else if (string.Equals(oldVersion, currentVersion))
            {
                Debug.Log("不需要更新");
                PlayerPrefs.SetInt("update", 0);
                hasCompare = true;
                return;
            }
        }

    }



    void goThread()
    {
        try
        {
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
            WebClient wb = new WebClient();
            wb.Credentials = CredentialCache.DefaultCredentials;
            byte[] result = wb.DownloadData(storeURL);

            string page = Encoding.UTF8.GetString(result);

            int startIndex = page.IndexOf("Current Version");
            if (startIndex < 0)
            {
                Debug.Log("Current Version not found");
                return;
            }
            string str = string.Empty;
            // The version is searched for only within the 100 characters starting at the label.
            for (int i = startIndex; i < startIndex + 100 && i < page.Length; i++)
            {

                str += page[i];
            }

            string matchString = "htlgb\\W*([\\d\\.]+)";
            foreach (Match match in Regex.Matches(str, matchString))
            {
                matchedVersion = match.Groups[1].Value;
            }

            Debug.Log(matchedVersion);

            // Keeps the version of the last match, e.g. "htlgb\">1.2.3" gives "1.2.3".
            currentVersion += matchedVersion;

            Debug.Log("currentVersion " + currentVersion);

            // Set only when a version was found; Update compares nothing until then.
            connected = matchedVersion.Length > 0;
        }
        catch (WebException e)
        {
            Debug.Log(e.ToString());
            connected = false;
        }
    }

    public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        bool isOk = true;
        // If there are errors in the certificate chain, look at each error to determine the cause.  
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            // Any error besides chain errors rejects. Each chain status other than
            // RevocationStatusUnknown triggers a rebuild with online revocation checks; one failed
            // rebuild rejects.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != sslPolicyErrors)
            {
                return false;
            }
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                if (chain.ChainStatus[i].Status == X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    continue;
                }
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                bool chainIsValid = chain.Build((X509Certificate2)certificate);
                if (!chainIsValid)
                {
                    isOk = false;
                    break;
                }
            }
        }
        return isOk;
    }
}
