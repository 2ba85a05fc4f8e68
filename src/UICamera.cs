/*
 * The UI camera: the size the UI really covers (GetWidth/GetHeight, in world units of the
 * orthographic camera), the design size (virtualWidth/virtualHeight, in pixels) and the screen's
 * orientation; onScreenSizeChanged is raised when the screen size changes.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static UICamera instance;

    public event Action onScreenSizeChanged;

    public float virtualWidth = 1080f;
    public float virtualHeight = 1920f;

    private Camera uiCamera;
    private int screenWidth;
    private int screenHeight;

    public bool landscape
    {
        get { return Screen.width > Screen.height; }
    }

    void Awake()
    {
        instance = this;
        uiCamera = GetComponent<Camera>();
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    public float GetHeight()
    {
        return uiCamera.orthographicSize * 2f;
    }

    public float GetWidth()
    {
        return GetHeight() * Screen.width / Screen.height;
    }

    void Update()
    {
        if (Screen.width == screenWidth && Screen.height == screenHeight)
        {
            return;
        }
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        if (onScreenSizeChanged != null)
        {
            onScreenSizeChanged();
        }
    }
}
