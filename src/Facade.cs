/*
 * Registry of the app's managers: each is a component on one persistent GameObject, kept across
 * scene loads and found again by the name it was added under. AppFacade derives from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Facade
{
    private GameObject managerObject;
    private readonly Dictionary<string, Component> managers = new Dictionary<string, Component>();

    /// <summary>
    /// The persistent GameObject that carries every manager; made on first use.
    /// </summary>
    private GameObject ManagerObject
    {
        get
        {
            if (managerObject == null)
            {
                managerObject = new GameObject("AppManager");
                Object.DontDestroyOnLoad(managerObject);
            }
            return managerObject;
        }
    }

    /// <summary>
    /// Adds T to the manager object and registers it under name; a name already registered hands
    /// back the manager it holds. Awake and OnEnable of a new manager run before this returns.
    /// </summary>
    public T AddManager<T>(string name) where T : Component
    {
        T existing = GetManager<T>(name);
        if (existing != null)
        {
            return existing;
        }
        T manager = ManagerObject.AddComponent<T>();
        managers[name] = manager;
        return manager;
    }

    /// <summary>
    /// The manager registered under name, or null when none is (or it was destroyed).
    /// </summary>
    public T GetManager<T>(string name) where T : Component
    {
        Component manager;
        if (managers.TryGetValue(name, out manager) && manager != null)
        {
            return manager as T;
        }
        return null;
    }

    /// <summary>
    /// A data manager, registered under the name of its type.
    /// </summary>
    public T GetDataManager<T>() where T : Component
    {
        return GetManager<T>(typeof(T).Name);
    }
}
