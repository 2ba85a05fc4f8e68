/*
 * Keeps BolckImage from catching clicks until 0.3 seconds after each enable. Raycasting is turned
 * off again on disable, so every reopening restarts the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapBolckDelay : MonoBehaviour
{
    public Image BolckImage;

    void OnEnable()
    {
        StartCoroutine(SetImageRecast());
    }

    IEnumerator SetImageRecast()
    {
        yield return new WaitForSeconds(0.3f);
        BolckImage.raycastTarget = true;
    }

    void OnDisable()
    {

        BolckImage.raycastTarget = false;
    }

}
