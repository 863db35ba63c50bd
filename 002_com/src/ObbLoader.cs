using System.Collections;
using UnityEngine;
using System;
using System.IO;

public static class ObbLoader
{
    /// <summary>
    /// Downloads the main expansion file if absent, writes it to the expansion path, then
    /// relaunches the app so it gets mounted.
    /// </summary>
    public static IEnumerator Load(Action<float> onProgress, Action<string> onError)
    {
        Debug.Log("checking for obb");
        // Already present: nothing to do, and no restart happens.
        if (CheckForObbOnStart())
        {
            yield break;
        }
        Debug.Log("starting obb download");

        string mainPath = "https://cdn.example/obb/main.400911.game.obb";
        WWW www = null;

        if (www == null)
        {
            try
            {
                www = new WWW(mainPath);
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e.Message);
                else
                    Debug.LogError(e.Message);
                yield break;
            }

            // Progress is polled every 0.2 s rather than every frame; onProgress must be non-null.
            while (www != null && !www.isDone)
            {
                yield return new WaitForSeconds(0.2f);
                if(www != null)
                    onProgress(www.progress);
            }
        }

        // On error nothing is written and no restart happens.
        if (www.error != null)
        {
            Debug.Log("www load obb error: " + www.error);
            if (onError != null)
                onError(www.error);
            else
                Debug.LogError(www.error);
            yield break;
        }
        else
        {
            Debug.Log("writing bytes");
            Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
            byte[] results = www.bytes;
    
            // Null or empty bytes are logged and no restart happens.
            if (results != null && results.Length > 0)
                File.WriteAllBytes(GooglePlayDownloader.GetPathForSavingOBB(), results);
            else
            {
                Debug.Log("load obb: Bytes were null");
                if (onError != null)
                    onError("Bytes were null");
                yield break;
            }
        }

        // Return to this screen to load the obb - this only needs to happen when the app is first loaded
        yield return new WaitForSeconds(1);
        RestartGameAfterOBBDownload();
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    ///  After we've saved out the OBB download, we want to restart the game. 
    /// </summary>
    private static void RestartGameAfterOBBDownload()
    {
        // The obb won't load unless we restart the game, to do that we launch a TransparentActivity 
        // that will restart the main activity.
        // Refer to ObbDownloaderGameRestarterActivity for details 
        using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity");
            AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent", currentActivity, new AndroidJavaClass ("com.torvinex.unity3d.obb_downloader.ObbDownloaderGameRestarterActivity"));
            // Android's Intent.FLAG_ACTIVITY_NO_ANIMATION, so the relaunch has no transition.
            int Intent_FLAG_ACTIVITY_NO_ANIMATION = 0x10000;
            intent.Call<AndroidJavaObject> ("addFlags", Intent_FLAG_ACTIVITY_NO_ANIMATION);
            currentActivity.Call ("startActivity", intent);

            // check for exceptions on the native side
            IntPtr ex = AndroidJNI.ExceptionOccurred();
            // A pending JNI exception is printed and cleared so it does not surface on a later JNI
            // call.
            if (ex != IntPtr.Zero)
            {
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();        
            }
        }
    }

    static private bool CheckForObbOnStart()
    {
        Debug.Log("Obb path: " + "https://cdn.example/obb/main.400911.game.obb");
        if (string.IsNullOrEmpty("https://cdn.example/obb/main.400911.game.obb"))
        {
            return true;
        }

        Debug.Log("Start Preloading Obb");

        string expPath = GooglePlayDownloader.GetExpansionFilePath ();
        Debug.Log("Exp path: " + expPath);

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        Debug.Log("Main path: " + mainPath);

        // True means the main expansion file was found locally.
        return (mainPath != null);
    }

    public static bool NeedsToLoadObb()
    {
        return !CheckForObbOnStart();
    }
}
