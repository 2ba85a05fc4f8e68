/*
 * Contract for the holder of all modules: it adds, removes and finds modules by type or name,
 * registers systems, and reports its start time and the current time.
 */
using UnityEngine;

public abstract class ISystemManager : IModule  
{
	public abstract T _FindModule<T>() where T : IModule ;

	public abstract IModule _FindModule(string strModuleName);

	public abstract void Registered (ISystem plugin);

	public abstract void UnRegistered (ISystem plugin);

	public abstract void AddModule(string strModuleName, IModule pModule);

	public abstract void RemoveModule(string strModuleName);

    public abstract long GetInitTime();

    public abstract long GetNowTime();
}
