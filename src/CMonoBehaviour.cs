/*
 * Base MonoBehaviour adding a helper that destroys a transform's GameObject only when the
 * transform is non-null.
 */
using BaseFramework;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class CMonoBehaviour : MonoBehaviour
{

    #region usefull added function

    public void DestroyIfExist(Transform objTransform)
    {
        if (objTransform != null)
        {
            // Destroy takes effect at the end of the frame, not immediately.
            GameObject.Destroy(objTransform.gameObject);
        }
    }
    #endregion
}
