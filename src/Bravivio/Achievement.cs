/*
 * Plain data record for one achievement, holding its identity, description, icon, type, unlock
 * flag, step progress and reward. It has no logic of its own. Nothing here links isUnlocked to
 * currentStep reaching totalStep, so whatever code updates progress must set both values itself.
 */
using UnityEngine;
namespace Bravivio
{
    public class Achievement
    {
        /// <summary>
        /// 成就ID编号
        /// </summary>
        public string id;
        /// <summary>
        /// 成就的描述
        /// </summary>
        public string description;
        /// <summary>
        /// 成就的图标
        /// </summary>
        public string icon;
        /// <summary>
        /// 是否解锁了
        /// </summary>
        public bool isUnlocked;
        /// <summary>
        /// 成就类型
        /// </summary>
        public string type;
        /// <summary>
        /// 需要完成的步骤总数
        /// </summary>
        public int totalStep;
        /// <summary>
        /// 当前完成的步数
        /// </summary>
        public int currentStep;
        /// <summary>
        /// 奖励
        /// </summary>
        public Reward reward;
    }
}
