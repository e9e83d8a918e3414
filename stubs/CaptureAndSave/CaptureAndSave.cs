// Small working replacement for the gallery plug-in CaptureAndSave: it writes a texture's PNG into the
// gallery folder and raises the listener's events.
using System;
using System.IO;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    /// <summary>The gallery is the folder GALLERY_PATH names, else the user's Pictures folder.</summary>
    public void SaveTextureToGallery(Texture2D texture)
    {
        try
        {
            var folder = Environment.GetEnvironmentVariable("GALLERY_PATH") ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify);
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, "Comics_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            if (CaptureAndSaveEventListener.onSuccess != null)
                CaptureAndSaveEventListener.onSuccess(path);
        }
        catch (Exception e)
        {
            if (CaptureAndSaveEventListener.onError != null)
                CaptureAndSaveEventListener.onError(e.Message);
        }
    }
}

public static class CaptureAndSaveEventListener
{
    public static Action<string> onSuccess;
    public static Action<string> onError;
}
