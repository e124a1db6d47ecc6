/*
 * Loads the game-balance CSV before the main scene starts. It downloads a remote copy, checks it
 * against the copy bundled in Resources, and keeps one of them as lines in the static
 * balanceLines. The static connected flag records whether the remote copy was used. The debug and
 * sevenIdle flags choose both the URL and the matching local resource, with sevenIdle taking
 * precedence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class BalanceReader : MonoBehaviour
{
    public bool debug;
    public bool sevenIdle;
    public string serverUrl = "https://balance-server.example/scv_miner_balance16.csv";
    public static bool connected;
    /// <summary>
    /// Null until GetText finishes; then holds the chosen file split on newlines, for use by scenes
    /// loaded afterwards.
    /// </summary>
    public static string[] balanceLines = null;

    private void Awake()
    {
        StartCoroutine(GetText());
    }

    public IEnumerator GetText()
    {
        UnityWebRequest www;

        if (!debug && !sevenIdle)
        {
            www = UnityWebRequest.Get(serverUrl);
        }
        else if(sevenIdle)
        {
            www = UnityWebRequest.Get("http://partner-server.example/scv_miner_balance11.csv");
        }
        else
        {
            www = UnityWebRequest.Get("https://balance-server.example/scv_miner_balance_dev.csv");
        }

        // Waits for the request to finish or fail. The local file is read in both cases, because
        // the success path also needs it for comparison.
        yield return www.SendWebRequest();

        Object textFile;

        if (!debug && !sevenIdle)
        {
            textFile = Resources.Load("scv_miner_balance");
        }
        else if(sevenIdle)
        {
            textFile = Resources.Load("scv_miner_balance_7idle");
        }
        else
        {
            textFile = Resources.Load("scv_miner_balance_dev");
        }
        TextAsset textAsset = textFile as TextAsset;
        string localText = textAsset.text;

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            ReadCSVFile(localText);
            BalanceReader.connected = false;
        }
        else
        {
            // Validation only compares counts of ';'-separated pieces: a local file with 120
            // semicolons splits into 121, and the download is kept only if it also splits into
            // 121. The contents themselves are not compared.
            string[] localLines = Regex.Split(localText, ";");
            string downloaded = www.downloadHandler.text;
            string[] downloadedLines = Regex.Split(downloaded, ";");
            if (localLines.Length == downloadedLines.Length)
            {
                // Field counts in both files are equal, so the file is good
                BalanceReader.balanceLines = Regex.Split(www.downloadHandler.text, "\n");
                Debug.Log("Good file !");
                BalanceReader.connected = true;
            }

            else
            {
                // Field counts are not equal, so the wrong file was downloaded
                ReadCSVFile(localText);
                Debug.Log("Downloaded wrong file buddy !");
                BalanceReader.connected = false;
            }
        }

        // Reached after every branch has set balanceLines, so scene 1 starts with balance data
        // from either the download or the local file.
        SceneManager.LoadScene(1);
    }

    void ReadCSVFile(string text)
    {
        BalanceReader.balanceLines = Regex.Split(text, "\n");
    }
}
