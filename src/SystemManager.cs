/*
 * The registry of the game's systems (modules). Instance() makes it on first use, registers the
 * systems the game has (the skin system) and runs their Awake, Init and AfterInit.
 */
using System;
using System.Collections.Generic;

public class SystemManager : ISystemManager
{
    /// <summary>
    /// Built on the first call to Instance; every later call returns this same object without
    /// running the phases again.
    /// </summary>
    private static SystemManager instance;

    /// <summary>
    /// Modules by name. AddModule overwrites an entry with the same name, so the last module added
    /// under a name is the one found.
    /// </summary>
    private readonly Dictionary<string, IModule> modules = new Dictionary<string, IModule>();
    /// <summary>
    /// Systems in registration order, which is the order in which every lifecycle loop below calls
    /// them.
    /// </summary>
    private readonly List<ISystem> systems = new List<ISystem>();
    private readonly long initTime;

    public static SystemManager Instance()
    {
        if (instance == null)
        {
            instance = new SystemManager();
            // Registered installs the skin system before any phase runs, so its Install comes
            // before its Awake, Init and AfterInit.
            instance.Registered(new SkinSystem(instance));
            instance.Awake();
            instance.Init();
            instance.AfterInit();
        }
        return instance;
    }

    private SystemManager()
    {
        // Points the inherited mPluginManager at this object and names the manager by its full
        // type name.
        mPluginManager = this;
        mName = typeof(SystemManager).ToString();
        initTime = GetNowTime();
    }

    public override T _FindModule<T>()
    {
        // Looks a module up by typeof(T).ToString(), the full type name, so it is found only when
        // registered under that name. A missing name, or a module that is not a T, yields null.
        return _FindModule(typeof(T).ToString()) as T;
    }

    public override IModule _FindModule(string strModuleName)
    {
        IModule module;
        return modules.TryGetValue(strModuleName, out module) ? module : null;
    }

    public override void Registered(ISystem plugin)
    {
        systems.Add(plugin);
        AddModule(plugin.GetSystemName(), plugin);
        plugin.Install();
    }

    public override void UnRegistered(ISystem plugin)
    {
        // Undoes Registered in reverse order: the system is uninstalled first, then its name and
        // its list entry are removed.
        plugin.Uninstall();
        RemoveModule(plugin.GetSystemName());
        systems.Remove(plugin);
    }

    public override void AddModule(string strModuleName, IModule pModule)
    {
        modules[strModuleName] = pModule;
    }

    public override void RemoveModule(string strModuleName)
    {
        modules.Remove(strModuleName);
    }

    public override long GetInitTime()
    {
        return initTime;
    }

    public override long GetNowTime()
    {
        // Milliseconds of local clock time since year one, at 10,000 ticks to a millisecond.
        return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public override void Awake()
    {
        // A system that registers or unregisters another during one of these loops changes the
        // list being enumerated, and List then throws.
        foreach (ISystem system in systems) system.Awake();
    }

    public override void Init()
    {
        foreach (ISystem system in systems) system.Init();
    }

    public override void AfterInit()
    {
        foreach (ISystem system in systems) system.AfterInit();
    }

    public override void Execute()
    {
        foreach (ISystem system in systems) system.Execute();
    }

    public override void BeforeShut()
    {
        foreach (ISystem system in systems) system.BeforeShut();
    }

    public override void Shut()
    {
        foreach (ISystem system in systems) system.Shut();
    }
}
