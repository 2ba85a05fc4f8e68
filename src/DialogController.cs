/*
 * Keeps a stack of open dialogs and shows one at a time. The typed ShowDialog overloads turn a
 * DialogType into a Dialog, attach its data and params, and pass it to the core overload. That
 * overload hides, replaces or drops the current dialog according to DialogShow. Each pushed dialog
 * gets OnOneDialogClosed as its close callback. That handler pops the stack and reshows the dialog
 * below with SHOW_PREVIOUS. Showing any dialog makes togetherCanvas non-interactable, and
 * OnDialogsClosed makes it interactable again once the stack is empty.
 */
using System;
using System.Collections.Generic;
using EventUtil;
using UnityEngine;

public class DialogController : MonoBehaviour
{
	[HideInInspector]
	public Dialog current;

	[HideInInspector]
	public Dialog[] baseDialogs;

	public DialogType[] staticDialogTypes;

	public Dialog[] staticDialogs;

	private static DialogController _instance = null;

	public Action onDialogsClosed;

	public Stack<Dialog> dialogs = new Stack<Dialog>();

	public CanvasGroup togetherCanvas;

	/// <summary>
	/// Finds the scene's DialogController on first access and subscribes its OnDialogsClosed to
	/// onDialogsClosed at that moment, so the subscription happens once per cached instance; a
	/// DialogController must exist in the scene.
	/// </summary>
	public static DialogController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<DialogController>();
				_instance.onDialogsClosed = (Action)Delegate.Combine(_instance.onDialogsClosed, new Action(_instance.OnDialogsClosed));
			}
			return _instance;
		}
	}

	public void ShowDialog(DialogType type, DialogParams param = null)
	{
		ShowDialog(type, DialogShow.STACK, param);
	}

	public void ShowDialog(DialogType type, DialogShow option, DialogParams param = null)
	{
		ShowDialog(type, option, new DialogData(), param);
	}

	/// <summary>
	/// A type already anywhere on the stack is ignored, so one type is never stacked twice. SetData
	/// and SetParam run before Show, and RefreshData after it.
	/// </summary>
	public void ShowDialog(DialogType type, DialogShow option, DialogData data, DialogParams param = null)
	{
		foreach (Dialog dialog2 in dialogs)
		{
			if (type == dialog2.dialogType)
			{
				return;
			}
		}
		Dialog dialog = null;
		dialog = GetDialog(type);
		if (dialog != null)
		{
			dialog.SetData(data);
			dialog.SetParam(param);
			ShowDialog(dialog, option);
			dialog.RefreshData();
		} else {
			Debug.LogError("The dialog value get is null!->" + type);
		}
	}

	/// <summary>
	/// Example: with A current, showing B with STACK hides A, pushes B above it and shows B;
	/// closing B later pops it and reshows A.
	/// </summary>
	public void ShowDialog(Dialog dialog, DialogShow option = DialogShow.STACK)
	{
		if (dialog == null) {
			return;
		}
		if (current != null)
		{
			// With a dialog open, DONT_SHOW_IF_OTHERS_SHOWING throws the new dialog away instead of showing it.
			if (option == DialogShow.DONT_SHOW_IF_OTHERS_SHOWING)
			{
				UnityEngine.Object.Destroy(dialog.gameObject);
				return;
			}
			if (option == DialogShow.REPLACE_CURRENT)
			{
				// The callback is detached first so that Close on the replaced dialog does not
				// also run OnOneDialogClosed, which would pop the stack a second time.
				current.onDialogClosed = (Action<Dialog>)Delegate.Remove(current.onDialogClosed, new Action<Dialog>(OnOneDialogClosed));
				dialogs.Pop();
				current.Close();
			}
			else if (option == DialogShow.STACK)
			{
				current.Hide();
			}
		}
		current = dialog;
		// SHOW_PREVIOUS reshows a dialog that is already on the stack, so it is neither pushed
		// again nor given fresh callbacks.
		if (option != DialogShow.SHOW_PREVIOUS)
		{
			// Clearing both callbacks before adding the controller's handlers drops anything
			// attached by an earlier showing, so each handler is attached once.
			current.onDialogOpened = null;
			current.onDialogClosed = null;
			current.onDialogOpened = (Action<Dialog>)Delegate.Combine(current.onDialogOpened, new Action<Dialog>(OnOneDialogOpened));
			current.onDialogClosed = (Action<Dialog>)Delegate.Combine(current.onDialogClosed, new Action<Dialog>(OnOneDialogClosed));
			dialogs.Push(current);
		}
		current.Show();
		if (togetherCanvas != null)
		{
			togetherCanvas.interactable = false;
		}
	}

	/// <summary>
	/// Types missing from staticDialogTypes index baseDialogs by their enum value and return a new
	/// instantiated copy, or null if Instantiate throws. Listed types return the matching scene
	/// instance from staticDialogs itself, which is reused.
	/// </summary>
	public Dialog GetDialog(DialogType type)
	{
		if (Array.IndexOf(staticDialogTypes, type) == -1)
		{
			Dialog dialog = baseDialogs[(int)type];
			if (dialog == null)
			{
				return null;
			}
			// The type is written on the prefab before copying, so the copy carries it.
			dialog.dialogType = type;
			Dialog dialog2 = null;
			try
			{
				dialog2 = UnityEngine.Object.Instantiate(dialog);
			}
			catch (Exception)
			{
			}
			return dialog2;
		}
		Dialog[] array = staticDialogs;
		foreach (Dialog dialog3 in array)
		{
			if (dialog3.dialogType == type)
			{
				return dialog3;
			}
		}
		return null;
	}

	public void CloseCurrentDialog()
	{
		if (current != null)
		{
			current.Close();
		}
	}

	public bool IsDialogShowing()
	{
		return current != null;
	}

	public bool IsDialogShowing(DialogType type)
	{
		if (current == null)
		{
			return false;
		}
		return current.dialogType == type;
	}

	private void OnOneDialogOpened(Dialog dialog)
	{
	}

	private void OnOneDialogClosed(Dialog dialog)
	{
		// A close from any dialog other than current is ignored.
		if (current == dialog)
		{
			current = null;
			dialogs.Pop();
			// The two branches are exclusive: onDialogsClosed fires only on an empty stack, and
			// the dialog below is reshown only when one remains.
			if (onDialogsClosed != null && dialogs.Count == 0)
			{
				onDialogsClosed();
			}
			if (dialogs.Count > 0)
			{
				ShowDialog(dialogs.Peek(), DialogShow.SHOW_PREVIOUS);
			}
		}
	}

	private void OnDialogsClosed()
	{
		if (dialogs.Count == 0 && (bool)togetherCanvas)
		{
			togetherCanvas.interactable = true;
		}
	}

	/// <summary>
	/// Drops the references without closing or destroying any dialog.
	/// </summary>
	public void Release()
	{
		current = null;
		dialogs.Clear();
	}
}
