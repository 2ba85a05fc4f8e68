/*
 * Wraps Firebase Realtime Database access for per-user records kept under a root node, UserData by
 * default. Writes return the database Task so callers can await or chain them. DownLoadString
 * reports each read through a (success, snapshot) callback. The OnValueChanged methods only attach
 * handlers to database references. Init must run first, because the write and read methods go
 * through FireBaseGragh.data, while the listeners use FirebaseDatabase.DefaultInstance directly.
 */
using System;
using Firebase;
using Firebase.Database;
using System.Collections.Generic;
using System.Threading.Tasks;

public class SynchroScript {

    public static void Init()
    {
        FireBaseGragh.Init();
    }

    public static Task CreatUser(string userID, string json, string dataroot = "UserData")
    {
        // Replaces the whole node at dataroot/userID with the parsed JSON, overwriting any
        // existing children.
        return FireBaseGragh.data.RootReference.Child(dataroot).Child(userID).SetRawJsonValueAsync(json);
    }

    public static Task ChangeUserValue(string userID, string ValueID, string value, string dataroot = "UserData")
    {
        // Writes a single child field, stored as a string value.
        return FireBaseGragh.data.RootReference.Child(dataroot).Child(userID).Child(ValueID).SetValueAsync(value);
    }

    public static Task ChangeUserValues(string userID, Dictionary<string,object> valueDictionary, string dataroot = "UserData")
    {
        // Keys of valueDictionary are applied as child paths relative to the database root, so
        // each key must hold the full path, for example UserData/id/field.
        return FireBaseGragh.data.RootReference.UpdateChildrenAsync(valueDictionary);
    }

    public static void DownLoadString(string userID,Action<bool,DataSnapshot> taskAction)
    {
        FireBaseGragh.data.GetReference("UserData/" + userID)
             .GetValueAsync().ContinueWith(task =>
             {
                 // A faulted read gives (false, null); otherwise the callback receives true and
                 // the snapshot, which may hold no value if the user node is absent.
                 if (task.IsFaulted)
                 {
                     taskAction.Invoke(false,null);
                 }
                 else if (task.IsCompleted)
                 {
                     var snapshot = task.Result as DataSnapshot;
                     taskAction.Invoke(true,snapshot);
                 }
             });
    }

    /// <summary>
    /// 监测用户数据Firebase是否变化 
    /// </summary>
    public static void OnValueChanged(EventHandler<ValueChangedEventArgs> handleAction,string userID="")
    {
        // An empty userID watches the whole UserData node; for example, userID "42" watches
        // UserData/42.
        string path = userID == string.Empty ? "UserData" : "UserData/" + userID;
        BetaLog.Log.Info(path);
        // Handlers are only added here, so each call adds another subscription to that path.
        FirebaseDatabase.DefaultInstance.GetReference(path).ValueChanged += handleAction;
    }

    public static void OnValueChanged_child(string userID, string valueID,
         EventHandler<ChildChangedEventArgs> handleChildAddedAction,
         EventHandler<ChildChangedEventArgs> handleChildChangeAction,
         EventHandler<ChildChangedEventArgs> handleChildRemoveAction,
         EventHandler<ChildChangedEventArgs> handleChildMovedAction)
    {
        // All four handlers attach to the same node at UserData/userID/valueID and fire for its
        // direct children.
        DatabaseReference data = FirebaseDatabase.DefaultInstance.GetReference("UserData/" + userID + "/" + valueID);
        data.ChildAdded += handleChildAddedAction;
        data.ChildChanged += handleChildChangeAction;
        data.ChildRemoved += handleChildRemoveAction;
        data.ChildMoved += handleChildMovedAction;
    }
}
