/*
 * Key under which BaseUIManager registers each UI element set in the inspector.
 */
public enum UiElementEnum
{
}
