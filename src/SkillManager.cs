/*
 * Coordinates the three hint skills and the shuffle skill. Global events for half-price time,
 * added hint counts and hiding skills are subscribed in Start and removed in OnDestroy. InitStatus
 * runs once: it initializes each hint with the game, then applies lock state and remaining counts.
 * Each hint unlocks when the butterfly level index passes its threshold, when its saved unlock
 * flag is set, or when the player holds any of that hint. Unlocking also saves the flag, so the
 * hint stays unlocked afterwards. The normal hint's rule drives the shuffle skill too.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour
{

    public NormalHint _normalHint;

    public SpecificHint _specificHint;

    public MultiHint _multiHint;

    public ShuffleSkill _ShuffleSkill;

    public GameObject BackSkill;

    private BaseGame _baseGame;

    private bool initialized;

    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddHintHalfTime, OnAddHintHalfTime);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddSpecificHintHalfTime, OnSpecificHintHalfTime);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddMultiHintHalfTime, OnMultiHintHalfTime);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddNormalHintCount, OnAddNormalHintCount);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddSpecificHintCount, OnAddSpecificHintCount);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddMultiHintCount, OnAddMultiHintCount);
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.HideSkills, HideSkills);
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddHintHalfTime, OnAddHintHalfTime);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddSpecificHintHalfTime, OnSpecificHintHalfTime);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddMultiHintHalfTime, OnMultiHintHalfTime);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddNormalHintCount, OnAddNormalHintCount);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddSpecificHintCount, OnAddSpecificHintCount);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddMultiHintCount, OnAddMultiHintCount);
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.HideSkills, HideSkills);
    }
    public void InitStatus(BaseGame _baseGame)
    {
        // Later calls return at once, so the hints are set up only by the first call, even if a
        // later call passes a different game.
        if (initialized)
        {
            return;
        }
        initialized = true;
        _normalHint.InitStatus(_baseGame);
        _specificHint.InitStatus(_baseGame);
        _multiHint.InitStatus(_baseGame);
        ResetLockStatus();
        CheckRemainCount();
        // A null game is still handed to the hints above but is not stored, so _baseGame stays
        // null in that case.
        if (_baseGame != null)
        {
            this._baseGame = _baseGame;
        }
    }
    public void CheckRemainCount()
    {
        _normalHint.RemainCountFunc();
        _specificHint.RemainCountFunc();
        _multiHint.RemainCountFunc();
    }

    public void ResetLockStatus()
    {
        ResetNormalLock();
        ResetSpecificLock();
        ResetMultiLock();
    }

    private void ResetNormalLock()
    {
        // Thresholds are index above 2 for normal and shuffle, above 9 for specific and above 29
        // for multi. Example: at index 3 with no flags and no counts, normal and shuffle unlock
        // while specific and multi stay locked.
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex > 2 || UPlayerPrefs.GetBool("normalhintunlock", false) || AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount > 0)
        {
            _normalHint.SetUnlock();
            _ShuffleSkill.SetUnlock();
            // Saving the flags keeps both skills unlocked on later checks, even after the count
            // drops to zero.
            UPlayerPrefs.SetBool("normalhintunlock", true);
            UPlayerPrefs.SetBool("shuffleunlock", true);
        }
        else
        {
            _normalHint.SetLock();
            _ShuffleSkill.SetLock();
        }
    }

    private void ResetSpecificLock()
    {
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex > 9 || UPlayerPrefs.GetBool("specifichintunlock", false) || AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount > 0)
        {
            _specificHint.SetUnlock();
            // Same rule as the normal hint, with the specific hint's own threshold, flag and
            // count.
            UPlayerPrefs.SetBool("specifichintunlock", true);
        }
        else
        {
            _specificHint.SetLock();
        }
    }

    private void ResetMultiLock()
    {
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex > 29 || UPlayerPrefs.GetBool("multihintunlock", false) || AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount > 0)
        {
            _multiHint.SetUnlock();
            // Same rule again, with the multi hint's threshold, flag and count.
            UPlayerPrefs.SetBool("multihintunlock", true);
        }
        else
        {
            _multiHint.SetLock();
        }
    }
    private void OnAddHintHalfTime()
    {
        // Each half-time event refreshes only the matching hint's half-price state.
        _normalHint.CheckHintHalfStatus();
    }
    private void OnSpecificHintHalfTime()
    {
        _specificHint.CheckHintHalfStatus();
    }
    private void OnMultiHintHalfTime()
    {
        _multiHint.CheckHintHalfStatus();
    }
    private void OnAddNormalHintCount()
    {
        // The lock is recomputed before the count display, because a new count alone can unlock
        // the hint and RemainCountFunc skips locked hints.
        ResetNormalLock();
        _normalHint.RemainCountFunc();
    }
    private void OnAddSpecificHintCount()
    {
        ResetSpecificLock();
        _specificHint.RemainCountFunc();
    }
    private void OnAddMultiHintCount()
    {
        // The multi hint may be inactive here. In that case it is initialized with the stored game
        // and shown before its lock and state are reset.
        if (!_multiHint.gameObject.activeSelf)
        {
            _multiHint.InitStatus(_baseGame);
            _multiHint.gameObject.SetActive(true);
        }
        ResetMultiLock();
        _multiHint.ResetState();
    }
    private void HideSkills(bool showOrDisable)
    {
        // The bool is applied directly as the active state: true shows BackSkill and false hides
        // it.
        BackSkill.SetActive(showOrDisable);
    }
}
