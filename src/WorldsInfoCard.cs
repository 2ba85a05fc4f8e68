/*
 * Fills one world's card in the world list. Initialize caches the player's unlocked world,
 * sub-world and level. GetCurrentProgress turns these into a bar fill and a percent for this
 * world, sets the name and end lines, and starts GetSubFriendInfo to add friend pictures.
 * LoadBackGround sets the art. worldInfo.index must be set before Initialize, because all of these
 * key on it.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class WorldsInfoCard : MonoBehaviour
{
    public World worldInfo;
    public Image levelProgrcessBar;
    public GameObject fbFriendObj;
    public Text worldNameText;
    public Text progressText;
    public Transform fbContent;
    public RawImage rawImage;
    public GameObject lineUp;
    public GameObject lineDown;
    private int unlockWorld;
    private int unlockSubWorld;
    private int unlockSubLevel;

    public void Initialize(World info)
    {
        worldInfo = info;
        unlockWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        unlockSubWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;
        unlockSubLevel = AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel;
        GetCurrentProgress();
        LoadBackGround();
    }

    /// <summary>
    /// 获取进度条
    /// </summary>
    private void GetCurrentProgress()
    {
        int lcout = worldInfo.GetLevelCount();
        int total = 0;
        // total counts the levels reached in this world: all of them for earlier worlds, none for
        // later ones, and sub-world * 18 + level + 1 for the current one, e.g. sub-world 1, level
        // 3 gives 22.
        if (worldInfo.index == 0 && unlockWorld == 0)
        {
            // While world 0 is current, it counts level + 1 in sub-world 0 and sub-world * 18 +
            // level - 5 otherwise, e.g. 16 for sub-world 1, level 3.
            total = unlockSubWorld == 0 ? unlockSubLevel + 1 : unlockSubWorld * 18 + unlockSubLevel - 5;
        }
        else
        {
            if (worldInfo.index < unlockWorld)
            {
                total = lcout;
            }
            else if (worldInfo.index == unlockWorld)
            {
                total = (unlockSubWorld * 18) + unlockSubLevel + 1;
            }
            else
            {
                total = 0;
            }
        }

        // A finished world fills at once. A partial one tweens after a 1 s delay, e.g. 22 of 72
        // levels fills to about 0.306 and the text tracks it as 30%. A total of zero clears the
        // text and leaves the bar as it was.
        if (total == lcout)
        {
            levelProgrcessBar.color = CUtils.ConvertColor(worldInfo.GetSubWorldByIndex(0).gameinfo.mapColor);
            levelProgrcessBar.fillAmount = 1f;
            progressText.text = "100%";
        }
        else if (total > 0)
        {
            levelProgrcessBar.color = CUtils.ConvertColor(worldInfo.GetSubWorldByIndex(0).gameinfo.mapColor);
            Sound.instance.Play(Sound.Others.ProgressIncrease,1f);
            levelProgrcessBar.DOFillAmount((float)total / lcout, 1f).SetDelay(1f).OnUpdate(()=> 
            {
                progressText.text = string.Format("{0}%", (int)(levelProgrcessBar.fillAmount * 100));
            });
        }
        else
        {
            progressText.text = string.Empty;
        }
        // The first world hides lineDown and the last world hides lineUp, the two ends of the
        // list.
        if (worldInfo.index == 0)
        {
            lineDown.SetActive(false);
        }
        ClassicWordLib wordLib = AppFacade.Instance.GetDataManager().WordData.wordLib;
        if(worldInfo.index == wordLib.GetWorldCount()-1)
        {
            lineUp.SetActive(false);
        }
        worldNameText.text = worldInfo.GetSubWorldByIndex(0).gameinfo.worldName;
        StartCoroutine(GetSubFriendInfo());
    }

    IEnumerator GetSubFriendInfo()
    {
        // Pictures are added only if the friend download has finished or listFriend exceeds
        // FakeFriends by more than one; otherwise the card gets none and nothing tries again.
        if (AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished || AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Count > AppFacade.Instance.GetDataManager().FireBaseData.FakeFriends.Count+1)
        {
            List<FBFriendItem> friendlist = FaceBookManager.GetFriendsByWorld(worldInfo.index);
            for (int i = 0; i < friendlist.Count; i++)
            {
                GameObject pic = Instantiate(fbFriendObj);
                // Yielding the new object waits one frame, so one picture is added per frame.
                yield return pic;
                pic.transform.SetParent(fbContent,false);
                pic.GetComponent<ButtonFbFriend>().Initialized(friendlist[i],120,120);
            }
        }
    }



    /// <summary>
    /// 加载背景图
    /// </summary>
    private void LoadBackGround()
    {
        StringBuilder sb = new StringBuilder();
        // For example, world 0 loads icons/icon_1_1; a failed load keeps the existing texture.
        sb.AppendFormat("icon_{0}_1", worldInfo.index + 1);
        Texture tex = null;
        tex = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("icons/" + sb.ToString(), sb.ToString());
        if (tex != null)
        {
            rawImage.texture = tex;
        }
    }
}
