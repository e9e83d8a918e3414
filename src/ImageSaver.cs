/*
 * Captures the screen area covered by a UI RectTransform and passes the texture to a
 * CaptureAndSave instance for the gallery. It also writes a timestamped PNG copy to the persistent
 * data path. Save starts the takeScreenShot coroutine, which raises SaveComplete once the file is
 * written and, when share is true, hands the file path to the scene's FacebookShare. While
 * enabled, the component listens to the global CaptureAndSaveEventListener success and error
 * events to show notifications.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using UnityEngine.Events;

public class ImageSaver : MonoBehaviour
{
    CaptureAndSave snapShot;

    void Start()
    {
        snapShot = FindObjectOfType<CaptureAndSave>();

        Debug.Log(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
    }

    void OnEnable()
    {
        CaptureAndSaveEventListener.onError += OnError;
        CaptureAndSaveEventListener.onSuccess += OnSuccess;
    }

    void OnDisable()
    {
        CaptureAndSaveEventListener.onError -= OnError;
        CaptureAndSaveEventListener.onSuccess -= OnSuccess;
    }

    void OnSuccess(string msg)
    {
        UINotification.ShowNotification(null, "Image saved to gallery", 3, true, null, UINotificationParameters.TopSmall);
    }

    void OnError(string msg)
    {
        UINotification.ShowNotification(null, "Save failed", 3, true, null, UINotificationParameters.TopSmall);
    }

    public event Action SaveComplete;

    void Update()
    {
    }

    public void Save(RectTransform view, bool share)
    {
        StartCoroutine(takeScreenShot(view, share));

    }

    /// <summary>
    /// Converts the rect's four world corners to screen points with no camera and returns their
    /// bounding box. Example: corners mapping to (100,50), (100,250), (300,250) and (300,50) give
    /// Rect(100, 50, 200, 200).
    /// </summary>
    public Rect GetScreenRect(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        float minX = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;
        float minY = float.PositiveInfinity;
        float maxY = float.NegativeInfinity;

        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 c = RectTransformUtility.WorldToScreenPoint(null, corners[i]);

            if (c.x < minX) minX = c.x;
            if (c.x > maxX) maxX = c.x;
            if (c.y < minY) minY = c.y;
            if (c.y > maxY) maxY = c.y;
        }

        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }

    public IEnumerator takeScreenShot(RectTransform view, bool share)
    {
        // ReadPixels reads the rendered frame, so the capture waits until the frame has been
        // drawn.
        yield return new WaitForEndOfFrame();
   
        Rect screenRect = GetScreenRect(view);
		
		
        int width = Convert.ToInt32(screenRect.width);
        int height = Convert.ToInt32(screenRect.height);
		
		
        Vector2 position = view.transform.position;
		
        // The read area is centred on the view's position using integer halves. Example: position
        // (400,300) with width 200 and height 100 starts at (300,250), and a width of 201 is
        // halved to 100.
        float startX = position.x - width / 2;
        float startY = position.y - height / 2;
		
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
        tex.Apply(false, false);
        snapShot.SaveTextureToGallery(tex);

        var bytes = tex.EncodeToPNG();
        Destroy(tex);
        // The name is stamped to the second, so two captures in the same second write to the same
        // file.
        string path = string.Format("{0}/screenshot{1}.png", Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        File.WriteAllBytes(path, bytes);

        if (SaveComplete != null)
            SaveComplete();

        if (share)
   		{
    		var sharing = FindObjectOfType<FacebookShare>();
    		sharing.Share(path);
   		}
    }
}
