/*
 * The bodies of the game's requests to its server. Each form names the player as the analytics reports
 * do (userid, version, platform, region, language) and adds what that request is about: the config asked
 * for (by its local file name), the player's tag and level, the shop or economy group already held.
 */
using UnityEngine;

public static class WWWFormUtils
{
    static WWWForm PlayerForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", CUtils.GetUserID());
        form.AddField("version", Application.version);
        form.AddField("platform", "android");
        form.AddField("region", CUtils.GetCountryCode());
        form.AddField("language", Language.settings.defaultLangCode);
        return form;
    }

    static WWWForm ConfigForm(string configName)
    {
        WWWForm form = PlayerForm();
        form.AddField("configName", configName);
        form.AddField("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag);
        form.AddField("levelNum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        return form;
    }

    /// <summary>The main (ads) config, read into DataManager.SourceData.</summary>
    public static WWWForm GetMainForm()
    {
        return ConfigForm(Const.LocalMainConfigFileName);
    }

    public static WWWForm GetActivityForm()
    {
        return ConfigForm(Const.LocalActivityConfigFileName);
    }

    public static WWWForm GetButtflyForm()
    {
        return ConfigForm(Const.LocalButterflyConfigFileName);
    }

    /// <summary>The big (Halloween) activity's config.</summary>
    public static WWWForm GetBigActivityForm()
    {
        return ConfigForm("bigactivity");
    }

    /// <summary>The big activity's background pictures.</summary>
    public static WWWForm GetBigActivityBGForm()
    {
        return PlayerForm();
    }

    /// <summary>The business config urls of the player's tag and his shop group.</summary>
    public static WWWForm GetBusinessForm()
    {
        WWWForm form = PlayerForm();
        form.AddField("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag);
        form.AddField("groupId", AppFacade.Instance.GetDataManager().ShopData.GroupId);
        return form;
    }

    public static WWWForm GetIapForm()
    {
        WWWForm form = PlayerForm();
        form.AddField("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag);
        return form;
    }

    /// <summary>The economy values; gid is the economy group the player already has, if any.</summary>
    public static WWWForm GetEcnomicForm()
    {
        WWWForm form = PlayerForm();
        form.AddField("gid", AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB);
        form.AddField("levelNum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        return form;
    }
}
