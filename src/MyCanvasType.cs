/*
 * The canvases of the first scene that MyCanvasController switches between.
 */
public enum MyCanvasType
{
    Splash,
    Home,
    MapWorld,
    Game,
    Daily,
}
