/*
 * State of one day of the daily sign-in calendar.
 */
public enum SignItemState
{
    none,
    wait_claim,
    to_claim,
    claimed,
}
