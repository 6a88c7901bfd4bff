/*
 * Encodes a texture as JPG or PNG and builds a path under persistentDataPath. A coroutine on the
 * singleton then saves it and reports a SaveImageResult through the optional callback. Only the
 * Windows editor writes the file, then opens it with its default application. Android reports
 * Status.Exception after one frame. Awake calls Initialize so the instance is ready when it is
 * created.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager : Singleton<ScreenshotManager>
{
    public enum ImageType
    {
        Jpg,
        Png
    }

    public enum Status
    {
        Pending = 0,
        Saved = 1,
        Denied = 2,
        Timeout = 3,
        Exception = 4,
    }

    /// <summary>
    /// Path is always the computed target; Exception is non-null only when the editor write or open
    /// threw.
    /// </summary>
    public class SaveImageResult
    {
        public Status Status;
        public string Path;
        public Exception Exception;
    }


    protected override void OnInitialize()
    {
        base.OnInitialize();
    }

    private void Awake()
    {
        this.Initialize();
    }

    /// <summary>
    /// fileName is given without an extension. "shot" with ImageType.Png becomes persistentDataPath
    /// + "/shot.png".
    /// </summary>
    public void SaveImageAsync(Texture2D texture, string fileName, ImageType imageType = ImageType.Jpg, Action<SaveImageResult> callback = null)
    {
        Debug.Log("Save image to gallery " + fileName);

        byte[] bytes;
        string extension;

        switch (imageType)
        {
            case ImageType.Jpg:
                bytes = texture.EncodeToJPG();
                extension = ".jpg";
                break;
            case ImageType.Png:
                bytes = texture.EncodeToPNG();
                extension = ".png";
                break;
            default:
                // Reached only by casting a value outside the enum to ImageType.
                throw new NotSupportedException("ScreenshotManager::SaveImage - Unsupported ImageType encountered");
        }

        string path = Application.persistentDataPath + "/" + fileName + extension;

        Debug.Log("ScreenshotManager::SaveImage - Saving image to " + path);

        // The coroutine runs on the singleton instance, so the singleton's GameObject owns the
        // save.
        Singleton<ScreenshotManager>.Instance.StartCoroutine(Singleton<ScreenshotManager>.Instance.SaveAsync(bytes, fileName, path, imageType, callback));
    }

    private IEnumerator SaveAsync(byte[] bytes, string fileName, string path, ImageType imageType, Action<SaveImageResult> callback)
    {
        int count = 0;
        Status status = Status.Pending;

        Exception exception = null;

        if (Application.platform == RuntimePlatform.Android)
        {
            yield return null;
            status = Status.Exception;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            try
            {
                File.WriteAllBytes(path, bytes);

                // If opening fails after the write succeeded, the status is still Exception even
                // though the file exists.
                System.Diagnostics.Process.Start(path);

                status = Status.Saved;
            }
            catch (Exception e)
            {
                exception = e;
                status = Status.Exception;
            }
        }

        // Any other platform reports Pending. Exception is filled in only when the editor's write fails.
        if (callback != null) { callback(new SaveImageResult() { Status = status, Path = path, Exception = exception }); }
    }

    /// <summary>
    /// Uses real time, so the wait is unaffected by Time.timeScale.
    /// </summary>
    private IEnumerator Wait(float delay)
    {
        float pauseTarget = Time.realtimeSinceStartup + delay;

        while (Time.realtimeSinceStartup < pauseTarget)
        {
            yield return null;
        }
    }
}
