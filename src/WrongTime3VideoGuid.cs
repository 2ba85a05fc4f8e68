/*
 * Hint object that hides itself three seconds after Start, or as soon as any key or mouse button
 * is pressed, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WrongTime3VideoGuid : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(DisableSelf());
    }

    IEnumerator DisableSelf()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if(Input.anyKeyDown)
        {
            gameObject.SetActive(false);
        }
    }
}
