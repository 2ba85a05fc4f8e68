/*
 * Holds a response status code and the UserConfig it carries.
 */
using UnityEngine;


public class UserLevelConfigResponse
{
    public int code;
    public UserConfig data;
}
