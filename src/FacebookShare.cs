/*
 * Uploads a saved image file to an image host over HTTP, pulls the hosted URL out of the raw
 * response text, then posts a Facebook feed share that links that image and the app's store page.
 * Share starts the UploadImage coroutine. On success, UploadImage calls Send, which picks between
 * the Facebook feed and an Android send intent using the static isAndroid flag. Share sets that
 * flag to false before every upload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using PrilaVo.PrilaVoAnimator;
using System;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookShare : MonoBehaviour
{
    bool isUploaded;

    static bool isAndroid;
   
    string path;

    public void	Share (string imagePath)
    {
        // Drops the request while an earlier upload coroutine is still running. isUploading is
        // cleared when UploadImage finishes or finds no URL in the response.
        if (isUploading)
        {
            return;
        }
        isAndroid = false;

        StartCoroutine(UploadImage(imagePath));
    }
    bool isUploading;
    string imageUrl;
    string id = " - ";
    private void ShareFacebook()
    {

        // Sharing needs the SDK to be both initialized and logged in. Otherwise the user only sees
        // a login notification and the uploaded image URL goes unused.
        if (FB.IsInitialized && FB.IsLoggedIn)
        { 
            // imageUrl is filled by UploadImage before Send runs. new Uri throws if the text is
            // not a valid absolute URI.
            Uri imageUri = new Uri(imageUrl);
            Uri linkUri = new Uri("https://play.google.com/store/apps/details?id="+Application.bundleIdentifier);

            FB.FeedShare(string.Empty, linkUri, "Check my new comics.", "Get app from Play Market: https://play.google.com/store/apps/details?id="+Application.bundleIdentifier, string.Empty, imageUri, string.Empty, ShareCallback);
        
        }
        else
            UINotification.ShowNotification(null, "Please, login to share image", 3, true, null,
                UINotificationParameters.TopSmall);
    }
    void Fail()
    {
    }
    void ShareCallback(IShareResult result)
    {
    }

    IEnumerator UploadImage(string imagePath)
    {
        isUploading = true;
        isUploaded = false;

        if (!isUploaded)
        {
            yield return new WaitForEndOfFrame();

            byte[] bytes = File.ReadAllBytes(imagePath);

            WWWForm form = new WWWForm();
            // The file is sent as a multipart field named files[] with a fixed file name, whatever
            // the source file is called.
            form.AddBinaryData("files[]", bytes, "Screenshot.png");

            WWW www = new WWW("https://imgsafe.org/upload", form);
            // Yields the request back to Unity each frame until the transfer completes.
            while (!www.isDone)
            {
                yield return www;
            }

            string raw = System.Text.Encoding.Default.GetString(www.bytes);
            // Scans the response as plain text for every value that follows url":" up to the next
            // quote. Only the first match is used.
            string[] urls = Substrings(raw , "url\":\"", "\"", 0, StringComparison.Ordinal);
            if (urls.Length == 0)
            {
                Fail();
                isUploading = false;
                yield break;
            }
            imageUrl = "https:" + urls[0].Replace("\\", string.Empty);
            Debug.Log(imageUrl);
            www = null;
            form = null;
            // id is the first text between .org/ and .png in that URL. Indexing [0] needs at least
            // one such match.
            id = Substrings(imageUrl , ".org/", ".png", 0, StringComparison.Ordinal)[0];
            isUploaded = true;
        }

        Send();
        Resources.UnloadUnusedAssets();
        isUploading = false;
    }

    void Send()
    {
        Debug.Log(isAndroid);
        if (isAndroid)
            ShareImage(path, "Check my new comics", Application.productName, "Get app from Play Market: https://play.google.com/store/apps/details?id="+Application.bundleIdentifier);
        else 
            ShareFacebook();   
    }

    void ShareImage(string imageFileName, string subject, string title, string message)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imageFileName);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
        bool fileExist = fileObject.Call<bool>("exists");
        if (fileExist)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    /// <summary>
    /// Returns every piece of text lying between a left and a right marker, scanning left to right
    /// without overlap. Example: for "a[x]b[y]" with "[" and "]", the first match starts at 1+1=2
    /// and ends at 3, giving "x", and scanning resumes at 4. The second match starts at 6 and ends
    /// at 7, giving "y". The next search returns -1, so the result is {"x","y"}. A left marker with
    /// no closing right marker ends the scan.
    /// </summary>
    public string[] Substrings(string str, 
        string left, string right, int startIndex,
        StringComparison comparison = StringComparison.Ordinal)
    {
        var result = new List<string>();
        int from = startIndex;
        while (true)
        {
            int start = str.IndexOf(left, from, comparison);
            if (start == -1) break;
            start += left.Length;

            int end = str.IndexOf(right, start, comparison);
            if (end == -1) break;
            int length = end - start;

            result.Add(str.Substring(start, length));
            from = end + right.Length;
        }

        return result.ToArray();
    }
}
