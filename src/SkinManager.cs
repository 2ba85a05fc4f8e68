/*
 * The skin of the butterfly game scene, loaded additively with it. Components that carry a
 * SkinAttacher get their skinned object from here: it is the child of this object named by the
 * attacher's prefab name, copied under the component's object when the attacher asks for a new
 * object. Callbacks added before the skin is up run once it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;

    private readonly List<Action> loadedCallbacks = new List<Action>();
    private bool loaded;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The skin's objects are all in place once its scene has started.
    /// </summary>
    void Start()
    {
        loaded = true;
        foreach (Action callback in loadedCallbacks.ToArray())
        {
            callback();
        }
        loadedCallbacks.Clear();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void AddLoadedCallback(Action callback)
    {
        if (loaded)
        {
            callback();
        }
        else
        {
            loadedCallbacks.Add(callback);
        }
    }

    /// <summary>
    /// The skinned object of owner, or null when owner has no attacher or the skin lacks it.
    /// </summary>
    public GameObject GetGameObject(MonoBehaviour owner)
    {
        SkinAttacher attacher = owner.GetComponent<SkinAttacher>();
        if (attacher == null || attacher.PrefabName == string.Empty)
        {
            return null;
        }
        Transform skin = transform.Find(attacher.PrefabName);
        if (skin == null)
        {
            return null;
        }
        if (!attacher.NeedCreateGameObj)
        {
            return skin.gameObject;
        }
        GameObject created = Instantiate(skin.gameObject, owner.transform, false);
        created.name = attacher.PrefabName;
        created.SetActive(true);
        return created;
    }
}
