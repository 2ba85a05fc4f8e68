/*
 * Finds every Guide in the scene in order to show, query or finish the guides of one type. Show
 * and Done rescan the scene first. IsShowing uses the last scan, returns false before any scan,
 * and reports only the first matching guide's content state.
 */
using UnityEngine;

public class GuideController : MonoBehaviour
{
    public static GuideController instance;
    private Guide[] guides;

	void Awake()
	{
		instance = this;
	}

	private void UpdateList()
	{
		guides = FindObjectsOfType<Guide>();
	}
	public void Show(Guide.Type type)
	{
		UpdateList();
		foreach (var g in guides)
		{
			if (type == g.type)
			{
				g.Show();
			}
		}
	}
	public bool IsShowing(Guide.Type type)
	{
		if(guides == null)
		{
			return false;
		}
		foreach (var g in guides)
		{
			if (type == g.type)
			{
				return g.content.activeSelf;
			}
		}
		return false;
	}
	public void Done(Guide.Type type)
	{
		UpdateList();
		foreach (var g in guides)
		{
			if(type == g.type)
			{
				g.Done();
			}
		}
	}
}
