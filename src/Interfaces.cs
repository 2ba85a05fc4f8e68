/// <summary>
/// Small contracts used across the program: config load results, data initialisation, friend-fetch
/// results and Firebase database events. They also include a generic object factory, a pool that
/// takes objects back, and slide and fade behaviour.
/// </summary>
public interface IConfigData
{
    void OnLoadSuccess(string asset);
    void OnLoadError(string error);
}

public interface IData
{
    void Initilize();
}

public interface IFBListener
{
    void OnFBFriendGetSuccess();
    void OnFBFriendGetFailer();
}

public interface IFireBaseListener
{
    /// <summary>
    /// The signatures match the Firebase Realtime Database ValueChanged and child event handlers,
    /// so these methods can be subscribed to those events directly.
    /// </summary>
    void OnValueChanged(object sender, Firebase.Database.ValueChangedEventArgs e);
    void OnChildAdded(object sender, Firebase.Database.ChildChangedEventArgs e);
    void OnChildChanged(object sender, Firebase.Database.ChildChangedEventArgs e);
    void OnChildRemoved(object sender, Firebase.Database.ChildChangedEventArgs e);
    void OnChildMoved(object sender, Firebase.Database.ChildChangedEventArgs e);
}

public interface IObjectFactory<T>
{
    T Create();
}

public interface IPool<T>
{
    bool Recycle(T obj);
}

public interface ISliderBehavior
{
    void MoveIn();
    void MoveOut();
    void FadeIn();
    void FadeOut();
}
