/*
 * Each frame, in play mode and in the editor, copies the object's world position into its
 * material's _Dissolve_ObjectWorldPos vector.
 */
using UnityEngine;
/// <summary>
/// 添加Editor Mode可在编辑器下预览消融效果
/// </summary>
[ExecuteInEditMode]
public class UpdateWorldPos : MonoBehaviour {
    Material material;
    Renderer mRenderer;
    void Start()
    {
        mRenderer = this.GetComponent<Renderer>();
        // The shared material is used, so every renderer sharing it sees the same position.
        material= mRenderer.sharedMaterial;
    }
    // Update is called once per frame
    void Update()
    {
        material.SetVector ("_Dissolve_ObjectWorldPos",this.transform.position);
        mRenderer.UpdateGIMaterials ();
    }

}
