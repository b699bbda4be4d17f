/*
 * GetLatestVersion starts a coroutine that downloads JSON from versionURL and reads its "latest"
 * integer; if that exceeds thisVersion, it pushes a two-button popup whose yes choice opens the
 * download page, plays a menu sound and quits. Network and HTTP errors are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class VersionChecker : MonoBehaviour
{
    public int thisVersion = 0;

    string target = "game-studio/street-uni-x";
    string channel = "windows-x64";
    public bool demo;
    public bool debug;

    UnityWebRequest request;

    // The address of the version record; the boot scene sets it.
    [SerializeField] private string versionURL;

    SimpleJSON.JSONNode response;
    void Start()
    {

    }

    public void GetLatestVersion()
    {
        StartCoroutine(GetCurrent());
    }
    IEnumerator GetCurrent()
    {
        UnityWebRequest request = UnityWebRequest.Get(versionURL);
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            //Just let it go, this is a demo, not the full game
            Debug.Log("Could not connect to request");
        }
        else
        {
            response = SimpleJSON.JSON.Parse(request.downloadHandler.text);
            int latest = response["latest"].AsInt;
            // A latest of 0 shows nothing, as does any value not above thisVersion; with
            // thisVersion 3, only 4 or more prompts.
            if(latest != 0)
            {
                if (latest > thisVersion)
                {
                    ScreenManager.Instance.Push<GenericPopupTwo>().Init("!!!UPDATE AVAILABLE!!!", "A new version of this demo is available! Do you want to download it now?", "yes", "no", OpenDownloadPage, null);
                }
            }
        }
        // Reached on both the error and success paths, so the request is always disposed.
        request.Dispose();
    }
    void OpenDownloadPage()
    {
        Application.OpenURL("https://game-studio.example/street-uni-x");
        GameManager.Instance.sfx.PlayMenuBack();
        Application.Quit();
    }
}
