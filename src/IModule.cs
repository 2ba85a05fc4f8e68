/*
 * Base for modules with a six-step lifecycle that find other modules through mPluginManager, which
 * must be set before FindModule is called.
 */
using UnityEngine;

public abstract class IModule  
{
    public ISystemManager  mPluginManager = null;

	public string  mName;

	public abstract void Awake();

	public abstract void Init();

	public abstract void AfterInit();

	public abstract void Execute();

	public abstract void BeforeShut();

	public abstract void Shut();

	public T FindModule<T>() where T : IModule
	{
		return  mPluginManager._FindModule<T>();
	}

	public IModule FindModule(string strModuleName)
	{
		return mPluginManager._FindModule(strModuleName);
	}
}
