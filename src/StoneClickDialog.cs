/*
 * Fills the daily stone reading card from the stone the player last clicked. DailySelectController
 * supplies the sprite and an index, and that index picks a theme word and a description from two
 * parallel arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoneClickDialog : Dialog {

    public Image pic;
    public Text textTheme;
    public Text textThemedes;

    /// <summary>
    /// Theme words, indexed in step with theme_des. Both arrays hold 30 entries, so a valid index
    /// runs from 0 to 29.
    /// </summary>
    string[] theme = new[]
    {
        "peace",
        "cleverness",
        "strength",
        "Humor",
        "abundance",
        "caution",
        "insight",
        "ambitious",
        "perseverance",
        "leadership",
        "alertness",
        "stamina",
        "trust",
        "independence",
        "efficiency",
        "creativity",
        "abundance",
        "cleansing",
        "mischievous ",
        "vision",
        "self-esteem",
        "harmony",
        "Solitude",
        "illusion",
        "Orca",
        "faith",
        "rebirth",
        "healing",
        "protection",
        "survivor",
    };

    /// <summary>
    /// Descriptions, one for each entry of theme at the same index.
    /// </summary>
    string[] theme_des = new[]
    {
        "Move gently into new areas.",
        "Situations change - the magic is about to happen. ",
        "Inner potentials are awakening.",
        "Trust all is happening according to plan.",
        "Trust what you are becoming.",
        "Don't be afraid to forget about your problems. ",
        "Strive for your dreams and heightened senses.",
        "Move toward your dreams.",
        "Trust in yourself to find your path.",
        "Take charge and be decisive.",
        "Answers will be known within the lunar cycle.",
        "Do not give up.",
        "Prepare for the future, but don't get lost in the preparations.",
        "New journeys are ahead.",
        "Use creativity and skills in a new way.",
        "Create something new.",
        "Abundance awaits if you act with respect and honor.",
        "New start.",
        "Things are changing around you.",
        "Be patient and observe.",
        "Unique and sacred energy is being awakened.",
        "Use the creative power of communication to achieve success.",
        "Karma & Spiritual justice are at play.",
        "Spiritual path is ahead.",
        "Spiritual path is ahead.",
        "Take advantage of small chances.",
        "Face fears and don't resist change.",
        "Thunderbird is the caller of rain.",
        "Slow down and pace yourself.",
        "Loving freedom and challenge.",
    };

    // Use this for initialization
    void Start () {
        // The index goes unchecked into both arrays; a value outside 0 to 29 throws
        // IndexOutOfRangeException.
        var index = DailySelectController.instance.CurrentClickNum;

        // overrideSprite changes the displayed image without replacing the sprite assigned to the
        // Image.
        pic.overrideSprite = DailySelectController.instance.CurrentClickSprite;
        // The word is shown upper-cased; for example, peace becomes PEACE.
        textTheme.text = theme[index].ToUpper() + "";
        textThemedes.text = theme_des[index].ToString();
    }
	
}
