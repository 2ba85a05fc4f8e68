/*
 * Serializable daily puzzle level that adds nothing to the base level fields.
 */
using System;

[Serializable]
public class DailyGameLevel : GameLevel
{

}
