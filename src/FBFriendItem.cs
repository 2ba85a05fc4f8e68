/// <summary>
/// One Facebook friend of the rankings: id, name and picture, with the progress the friend stored
/// in Firebase (score, world, sub-world and level, kept as text as Firebase holds them).
/// </summary>
public class FBFriendItem
{
    public string id;
    public string name;
    public string photoUrl;
    public string score;
    public string world;
    public string subWorld;
    public string level;

    /// <summary>
    /// The score as a number; 0 when it is missing or not a number.
    /// </summary>
    public int GetScore()
    {
        int value;
        return int.TryParse(score, out value) ? value : 0;
    }
}
