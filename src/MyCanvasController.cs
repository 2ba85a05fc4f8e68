/*
 * Switches the first scene between its canvases (splash, home, map, game, daily): one shows at a
 * time, and the current one's type answers the back key.
 */
using UnityEngine;

public class MyCanvasController : MonoBehaviour
{
    public static MyCanvasController instance;

    public MyCanvas[] canvases = new MyCanvas[0];
    private MyCanvas currentCanvas;

    void Awake()
    {
        instance = this;
        if (canvases.Length == 0)
        {
            canvases = GetComponentsInChildren<MyCanvas>(true);
        }
    }

    /// <summary>
    /// Before any canvas was shown, the scene is on its splash.
    /// </summary>
    public MyCanvasType GetCurrentCanvasType()
    {
        return currentCanvas == null ? MyCanvasType.Splash : currentCanvas.canvasType;
    }

    /// <summary>
    /// Hides the current canvas and shows the one of the given type; value true shows it at once,
    /// false fades it in.
    /// </summary>
    public void ShowCanvas(MyCanvasType type, bool value)
    {
        foreach (MyCanvas canvas in canvases)
        {
            if (canvas.canvasType != type)
            {
                continue;
            }
            if (currentCanvas != null && currentCanvas != canvas)
            {
                currentCanvas.Hide();
            }
            currentCanvas = canvas;
            if (value)
            {
                canvas.ShowAtOnce();
            }
            else
            {
                canvas.Show();
            }
            return;
        }
    }
}
