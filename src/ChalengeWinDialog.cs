using UnityEngine;
/// <summary>
/// 场景赢接关
/// </summary>
public class ChalengeWinDialog : Dialog {
    #region 初始化
    /// <summary>
    /// unity脚本，初始化方法
    /// </summary>
    protected override void Start()
    {
        base.Start();
       
    }
    #endregion

    //点击再来一局
    public void OnContinue()
    {
    }


}
