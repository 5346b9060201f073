using System.Collections;
using UnityEngine;

public class AndroidLauncher : MonoBehaviour
{
    private bool loading;
    private string logGUI = string.Empty;

    private void logAppend(string _message)
    {
        logGUI += _message + '\n';
    }

    public void OnGUI()
    {
        GUILayout.Label(logGUI);
    }

    public void LateUpdate()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            return;
        }
        // This flag is set once a load or fetch starts, so later frames don't start a second one.
        if (loading)
        {
            return;
        }
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            // loading stays false on this branch, so this message is appended again on every
            // frame.
            logAppend("External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            if (mainPath == null)
            {
                logAppend("fetch obb...!");
                loading = true;
                StartCoroutine(fetchOBBandLoadLevel(1, expPath));
            }
            else
            {
                logAppend("loading...");
                loading = true;
                Application.LoadLevel(1);
            }
        }
    }

    protected IEnumerator fetchOBBandLoadLevel(int _levelId, string _expansionFilePath)
    {
        GooglePlayDownloader.FetchOBB();
        string mainPath;
        // Polls every half second until the main OBB path appears, with no timeout.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(_expansionFilePath);
        }
        while (mainPath == null);

        string uri = "file://" + mainPath;
        logAppend("downloading " + uri);
        // Opens the OBB by file URL through the WWW cache with version 0; the scene loads only if
        // no error is reported.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        yield return www;
        if (www.error != null)
        {
            logAppend("wwww error " + www.error);
        }
        else
        {
            logAppend("loading...");
            Application.LoadLevel(_levelId);
        }
    }
}
