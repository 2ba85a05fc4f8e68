/// <summary>
/// States of an async task, from none through waiting to done or fail.
/// </summary>
public enum AsyncTaskState
{
    none = 0,
    start = 1,
    waiting = 2,
    done = 3,
    fail = 4,
}
