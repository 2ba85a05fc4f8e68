/*
 * The three hint props that a timed sale can discount.
 */
public enum PropType
{
    normalHint,
    multiHint,
    specificHint,
}
