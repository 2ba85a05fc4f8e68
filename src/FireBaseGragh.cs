/*
 * The app's wrapper of Firebase: the Realtime Database (data, reads and writes by path, listeners)
 * and Storage (files in the app's bucket). Results come back on the main thread through Loom.
 * Init makes data available once Firebase's dependencies check out and raises FirebaseInitSuccess.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Database;
using Firebase.Storage;

/// <summary>
/// Every database call goes through the static data handle, which stays null until Init's
/// dependency check succeeds. Reads, writes and RegisterListener therefore have to wait for
/// FirebaseInitSuccess; of these calls only RemoveListener checks for null. All three writes share
/// Report, which logs a failed write and hands the caller a success flag on the main thread. A
/// Storage upload runs in two steps, storing the file and then asking for its URL, and either
/// failure reaches the caller as "error". A download reports nothing back to the caller, and its
/// failure is logged from the task's own thread.
/// </summary>
public static class FireBaseGragh
{
    private const string StorageUrl = "gs://wordgame.appspot.com";

    public static FirebaseDatabase data;

    /// <summary>
    /// Set as soon as a check starts, so a second Init call made while the check is still running
    /// does nothing.
    /// </summary>
    private static bool initStarted;

    public static void Init()
    {
        if (initStarted)
        {
            return;
        }
        initStarted = true;
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            Loom.QueueOnMainThread(() =>
            {
                // IsFaulted is tested first because reading Result of a faulted task throws
                // instead of returning a status.
                if (task.IsFaulted || task.Result != DependencyStatus.Available)
                {
                    // Clearing the flag after a failed check lets a later Init call run the check
                    // again.
                    initStarted = false;
                    BetaLog.Log.Error("Firebase dependencies unavailable");
                    return;
                }
                // data is assigned before the event fires, so handlers of FirebaseInitSuccess can
                // already read and write.
                data = FirebaseDatabase.DefaultInstance;
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FirebaseInitSuccess);
            });
        });
    }

    /// <summary>
    /// Hands the JSON stored at path to result: null when nothing is stored there. A failed read
    /// is logged and result is not called.
    /// </summary>
    public static void GetJsonFormFirebaseData(string path, Action<string> result)
    {
        data.GetReference(path).GetValueAsync().ContinueWith(task =>
        {
            Loom.QueueOnMainThread(() =>
            {
                if (task.IsFaulted)
                {
                    BetaLog.Log.Error("Firebase read failed: " + path);
                    return;
                }
                if (result != null)
                {
                    result(task.Result.GetRawJsonValue());
                }
            });
        });
    }

    public static void UploadValueToFirebaseData(string path, string value)
    {
        // With no callback here, a failed write is only logged.
        Report(data.GetReference(path).SetValueAsync(value), path, null);
    }

    public static void UploadJsonToFirebaseData(string path, string json, Action<bool> action)
    {
        Report(data.GetReference(path).SetRawJsonValueAsync(json), path, action);
    }

    public static void UpdateChildrenAsyncToFirebaseData(string path, Dictionary<string, object> children, Action<bool> action)
    {
        Report(data.GetReference(path).UpdateChildrenAsync(children), path, action);
    }

    public static void RegisterListener(IFireBaseListener listener, string path)
    {
        DatabaseReference reference = data.GetReference(path);
        // The listener's five handlers are added as method groups; RemoveListener takes them off
        // again when given the same listener and path.
        reference.ValueChanged += listener.OnValueChanged;
        reference.ChildAdded += listener.OnChildAdded;
        reference.ChildChanged += listener.OnChildChanged;
        reference.ChildRemoved += listener.OnChildRemoved;
        reference.ChildMoved += listener.OnChildMoved;
    }

    public static void RemoveListener(IFireBaseListener listener, string path)
    {
        if (data == null)
        {
            return;
        }
        DatabaseReference reference = data.GetReference(path);
        reference.ValueChanged -= listener.OnValueChanged;
        reference.ChildAdded -= listener.OnChildAdded;
        reference.ChildChanged -= listener.OnChildChanged;
        reference.ChildRemoved -= listener.OnChildRemoved;
        reference.ChildMoved -= listener.OnChildMoved;
    }

    /// <summary>
    /// Uploads the file to the bucket under name and hands its download URL to downloadUrl, or
    /// "error" when the upload failed.
    /// </summary>
    public static void UploadFileFirebaseStorage(string filePath, string name, Action<string> downloadUrl)
    {
        StorageReference reference = FirebaseStorage.DefaultInstance.GetReferenceFromUrl(StorageUrl).Child(name);
        // The download URL is requested only after PutFileAsync has stored the file, and each
        // outcome is queued back to the main thread.
        reference.PutFileAsync(filePath).ContinueWith(upload =>
        {
            if (upload.IsFaulted)
            {
                Loom.QueueOnMainThread(() => { if (downloadUrl != null) downloadUrl("error"); });
                return;
            }
            reference.GetDownloadUrlAsync().ContinueWith(url =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    if (downloadUrl != null)
                    {
                        // A failed URL lookup also reaches the caller as "error", even though the
                        // file is already in the bucket.
                        downloadUrl(url.IsFaulted ? "error" : url.Result.ToString());
                    }
                });
            });
        });
    }

    public static void DownloadFromFirebaseStorage(string name, string pathToSave)
    {
        StorageReference reference = FirebaseStorage.DefaultInstance.GetReferenceFromUrl(StorageUrl).Child(name);
        // GetFileAsync writes the file to pathToSave; the caller gets no callback and cannot tell
        // when the file is ready.
        reference.GetFileAsync(pathToSave).ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                BetaLog.Log.Error("Firebase download failed: " + name);
            }
        });
    }

    /// <summary>
    /// action receives !task.IsFaulted, so a failed write is logged first and then reported as
    /// false, while a completed write reports true; both run on the main thread through Loom.
    /// </summary>
    private static void Report(Task write, string path, Action<bool> action)
    {
        write.ContinueWith(task =>
        {
            Loom.QueueOnMainThread(() =>
            {
                if (task.IsFaulted)
                {
                    BetaLog.Log.Error("Firebase write failed: " + path);
                }
                if (action != null)
                {
                    action(!task.IsFaulted);
                }
            });
        });
    }
}
