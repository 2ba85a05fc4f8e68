/*
 * Scene names of the classic game, as SceneLoadManager switches on them.
 */
public static class SceneDefine
{
    public const string LOADIND_SCENE = "Init";
    public const string LOGIN_SCENE = "Login";
    public const string MAP_SCENE = "Map";
    public const string GAME_SCENE = "PlayScene";
}
