/*
 * Builds the world list one card per frame. Build walks the word library's worlds in order,
 * instantiates infocard_worlds for each, stamps the world's index and calls Initialize. Each card
 * is inserted as first sibling, so the last world ends up first in sibling order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using BetaLog;

public class WorldsPanel : BasePanel
{
    /// <summary>
    /// 世界父容器
    /// </summary>
    public Transform ContenTransform;
    /// <summary>
    /// 预设
    /// </summary>
    public GameObject infocard_worlds;

    public override void Start()
    {
        base.Start();
        StartCoroutine(Build());
    }

    void OnDestroy()
    {
    }
    IEnumerator Build()
    {
        ClassicWordLib wordLib = AppFacade.Instance.GetDataManager().WordData.wordLib;
        if (!wordLib)
        {
            yield break;
        }


        for (var i = 0; i < wordLib.GetWorldCount(); i++)
        {
            var info = wordLib.GetWorldByIndex(i);
            // A missing world, instance or card component ends the whole build, so later worlds
            // get no card.
            if (info == null)
            {
                yield break;
            }
            // Initialize keys progress, end lines, friends and art on index, so it is set first.
            info.index = i;
            GameObject item = Instantiate(infocard_worlds);
            if (item == null)
            {
                yield break;
            }
            yield return item;
            item.transform.SetParent(ContenTransform, false);
            item.transform.SetAsFirstSibling();
            WorldsInfoCard card = item.GetComponent<WorldsInfoCard>();
            if (card == null)
            {
                yield break;
            }
            item.GetComponent<WorldsInfoCard>().Initialize(info);
        }
    }
}
