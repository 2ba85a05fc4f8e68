/*
 * Every frame, copies the public dissolve and edge-size fields into this GameObject's Image
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

public class VuccmeShaderController : MonoBehaviour
{

    private Image image;
    public float dissolve;
    public float EdgeSize;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an Image on this GameObject, or Update fails.
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        image.material.SetFloat("_DissolveCutoff",dissolve);
        image.material.SetFloat("_DissolveEdgeSize",EdgeSize);
    }
}
