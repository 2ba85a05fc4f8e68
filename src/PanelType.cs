/*
 * The map panel an ElementAnim or BaseElementUI belongs to; set in the inspector, sent with MapPanelAnim.
 */
public enum PanelType
{
}
