/*
 * Hands out fly-flower objects: it reuses the first one in flyFlowerList and removes it from the
 * list, or instantiates the prefab when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyFlowerPool : MonoBehaviour {

    public List<GameObject> flyFlowerList;
    public GameObject flyFlowerListPrefab;

    public GameObject GetFlyFlower() {
        GameObject flyFlower = null;
        if (flyFlowerList.Count>0)
        {
            flyFlower = flyFlowerList[0];
            flyFlowerList.Remove(flyFlower);
        }
        else
        {
            flyFlower = InitFlyFlower();
        }

        return flyFlower;
    }

    private GameObject InitFlyFlower()
    {
        return Instantiate(flyFlowerListPrefab);
    }
}
