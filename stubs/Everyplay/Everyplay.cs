// Stand-in for Everyplay (video recording plugin): records no video; keeps and prints the recording state, its length and metadata, and fills the thumbnail request.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait);

    public static event ReadyForRecordingDelegate ReadyForRecording;
    public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady;

    private static readonly Dictionary<string, object> _metadata = new Dictionary<string, object>();
    private static Texture2D _thumbnailTexture;
    private static bool _recording;
    private static float _recordingStartTime;
    private static float _lastRecordingSeconds = -1f;

    public static bool IsSupported()
    {
        return true;
    }

    public static bool IsRecordingSupported()
    {
        return true;
    }

    /// <summary>Nothing has to warm up here, so recording is ready from the start.</summary>
    public static bool IsReadyForRecording()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return _recording;
    }

    /// <summary>Metadata is attached to the next stopped recording.</summary>
    public static void SetMetadata(string key, object val)
    {
        _metadata[key] = val;
    }

    public static void SetThumbnailTargetTexture(Texture2D texture)
    {
        _thumbnailTexture = texture;
    }

    public static void StartRecording()
    {
        if (_recording)
        {
            return;
        }
        _recording = true;
        _recordingStartTime = Time.realtimeSinceStartup;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        if (!_recording)
        {
            return;
        }
        _recording = false;
        _lastRecordingSeconds = Time.realtimeSinceStartup - _recordingStartTime;
        Debug.Log("Everyplay: recording stopped after " + _lastRecordingSeconds.ToString("0.00") + " s, metadata {"
            + string.Join(", ", _metadata.Select(m => m.Key + "=" + m.Value)) + "}");
    }

    /// <summary>While recording, the thumbnail "fills" the target texture and listeners hear of it.</summary>
    public static void TakeThumbnail()
    {
        if (!_recording || _thumbnailTexture == null)
        {
            return;
        }
        Debug.Log("Everyplay: thumbnail taken");
        if (ThumbnailTextureReady != null)
        {
            ThumbnailTextureReady(_thumbnailTexture, Screen.height > Screen.width);
        }
    }

    public static void PlayLastRecording()
    {
        if (_lastRecordingSeconds < 0f)
        {
            Debug.Log("Everyplay: no recording to play");
            return;
        }
        Debug.Log("Everyplay: playing the last recording (" + _lastRecordingSeconds.ToString("0.00") + " s)");
    }
}
