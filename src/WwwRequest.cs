/*
 * Sends HTTP GET requests through Unity's WWW class and reports each result to a callback. Start
 * stores the component as the static Instance, which stays null until then. PushResquest starts
 * one coroutine per request. When a request ends, the callback receives either success with the
 * response text or failure with the error text, along with the caller's params object. Static
 * helpers build the level-list and level-download URLs.
 */
using UnityEngine;

public class WwwRequest : MonoBehaviour
{
    #region Events
    public delegate void OnWwwRequestDone(bool _bSuccess, string _result, object _params);
    #endregion

    #region Consts
    protected const string      m_ListFileRequest = "http://www.levels.example/phptacrequest/listFiles.php";
    protected const string      m_DownloadLevelRequest = "http://levels.example/TAC/Levels/";
    public static readonly char[] SplitCharLevelsAttribs = new char[] { '|' };
    public static readonly char[] SplitCharLevelsItems = new char[] { ';' };
    #endregion

    #region Accessors
    private static WwwRequest   m_Instance = null;
    #endregion

    #region Non MonoBehaviour Methods
    public static string ListFileRequest()
    {
        return m_ListFileRequest;
    }

    public static string DownloadLevelRequest(string _levelName)
    {
        // Only spaces are escaped; "My Level" becomes My%20Level followed by .xml after the base
        // path.
        string escapedName = _levelName.Replace(" ", "%20");
        return m_DownloadLevelRequest + escapedName + ".xml";
    }
    #endregion

    #region Accessors
    public static WwwRequest Instance
    {
        get { return m_Instance; }
    }
    #endregion

    #region MonoBehaviour Methods
    // Use this for initialization
    void Start () 
    {
        m_Instance = this;
	}
	#endregion

    #region Public
    public void PushResquest(string _url, OnWwwRequestDone _callback, object _params) 
    { 
        StartCoroutine(_makeWwwRequest(_url, _callback, _params));
    }
    #endregion

    #region Protected
    protected System.Collections.IEnumerator _makeWwwRequest(string _url, OnWwwRequestDone _callback, object _callbackParams) 
    {
        WWW www = new WWW (_url);
        // Yielding the WWW object suspends the coroutine until the request completes.
        yield return www;
        
        // A null error means success; in both branches a null callback is skipped.
        if (www.error == null) 
        {
            if (_callback != null)
            {
                _callback( true, www.text, _callbackParams );
            }
        } 
        else 
        {
            if (_callback != null)
            {
                _callback( false, www.error, _callbackParams );
            }
        }
    }
    #endregion
}
