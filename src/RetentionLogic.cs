using UnityEngine;

/// <summary>
/// The retention-task manager that AppSDK adds as "RetentionTaskManager"; nothing in the game asks
/// anything of it.
/// </summary>
public class RetentionLogic : MonoBehaviour
{
}
