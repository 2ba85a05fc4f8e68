/*
 * How ElementAnim brings its element in and out: by fading or by sliding.
 */
public enum UiElementAnimType
{
    Fade,
    Move,
}
