/*
 * The reward of an achievement; an Achievement holds one.
 */
namespace Bravivio
{
    public class Reward
    {
    }
}
