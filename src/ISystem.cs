/*
 * A module that owns other modules and forwards each lifecycle call to every non-null entry of
 * mModules, in the dictionary's enumeration order. AddModule keys a module by the full name of T
 * and registers it with mPluginManager as well as locally.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class ISystem : IModule  
{
	public abstract string GetSystemName ();

	public abstract void Install ();

	public abstract void Uninstall ();

	protected Dictionary<string ,IModule > mModules = new Dictionary<string, IModule>();

	public override void Awake()
	{
		foreach (IModule module in mModules.Values)
        {
			if (module != null)
            {
				module.Awake();
			}
		}
	}

	public override void Init()
	{
		foreach (IModule module in mModules.Values)
        {
            if (module != null)
            {
			    module.Init();
                // Logs once for each module initialized.
                Debug.LogFormat("System module Init");
            }
		}
	}

	public override void AfterInit()
	{
		foreach (IModule module in mModules.Values)
        {
			if (module != null)
            {
				module.AfterInit();
			}
		}
	}

	public override void Execute()
	{
		foreach (IModule module in mModules.Values)
        {
			if (module != null)
            {
				module.Execute();
			}
		}
	}

	public override void BeforeShut()
	{
		foreach (IModule module in mModules.Values)
        {
			if (module != null)
            {
				module.BeforeShut();
			}
		}
	}

	public override void Shut()
	{
		foreach (IModule module in mModules.Values)
        {
			if (module != null) {

				module.Shut();
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws if a module is already stored under the same T, and by that point
	/// mPluginManager.AddModule has already run.
	/// </summary>
	public void AddModule<T>(IModule module)
	{
		string moduleName = typeof(T).ToString();

		mPluginManager.AddModule (moduleName, module);

		mModules.Add(moduleName, module);
    }
}
