/*
 * Item layout of a butterfly or Halloween word-bank level, read from the level's JSON; the game
 * places its items from the butterfly level data instead, so nothing of it is read yet.
 */
using System;

[Serializable]
public class ItemLayout
{
}
