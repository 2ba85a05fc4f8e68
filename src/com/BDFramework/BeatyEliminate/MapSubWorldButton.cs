/*
 * Handles clicks on a world or subworld marker on the map. Start works out the unlock state and
 * lock icon from level data, and keeps the label of a non-zero index hidden. Each click plays the
 * matching Animator state plus a path highlight. Timers turn the animators off and re-enable the
 * collider when the clips end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.BDFramework.BeatyEliminate
{
    public class MapSubWorldButton : MonoBehaviour, IPointerClickHandler
    {
        public Animator animator;
        public Animator pathAnimator;

        public AnimationClip clickWorldClip;
        public AnimationClip clickSubworldClip;
        public AnimationClip pathHighLightClip;

        public TextMesh text;

        public SpriteRenderer lockedRender;

        public int firstLevel;
        public SubWorld subWorldInfo;

        private bool isUnLock;

        private float offset = 150f;

        void Start()
        {
            gameObject.tag = "MapLevel";
            animator.enabled = false;
            // Unlocked once the level before the current one reaches firstLevel, e.g. firstLevel
            // 20 with current level 21 gives 20 >= 20, so unlocked.
            isUnLock = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1 >= firstLevel;
            // Uses a separate field from isUnLock: the lock icon shows while UnlockedMapLevel is
            // below firstLevel.
            lockedRender.gameObject.SetActive(AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel < firstLevel);
            if (subWorldInfo.index != 0)
            {
                // Label starts transparent and is shown only while the subworld click animation
                // plays.
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
            }
        }

        private void PlayAnimation()
        {
            animator.enabled = true;
            pathAnimator.enabled = true;

            if (subWorldInfo.index == 0)
            {
                if (isUnLock)
                {
                    animator.CrossFade("ClickWorldUnlock", 0);
                    // The collider stays off until the timer below turns it back on after
                    // clickWorldClip.length.
                    animator.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    animator.CrossFade("ClickWorld", 0);
                    animator.GetComponent<BoxCollider>().enabled = false;
                }

                Timer.Schedule(this, clickWorldClip.length,
                    delegate ()
                    {
                        animator.enabled = false;
                        animator.GetComponent<BoxCollider>().enabled = true;
                    });
            }
            else
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 1);

                if (isUnLock)
                {
                    animator.CrossFade("ClickSubworldUnlock", 0);
                    animator.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    animator.CrossFade("ClickSubworld", 0);
                    animator.GetComponent<BoxCollider>().enabled = false;
                }
                // When the clip ends, the label fades back to transparent, the animator stops and
                // the collider returns.
                Timer.Schedule(this, clickSubworldClip.length,
                    delegate ()
                    {
                        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
                        animator.enabled = false;
                        animator.GetComponent<BoxCollider>().enabled = true;
                    });
            }
            // The path highlight plays for both index cases and its animator is switched off after
            // pathHighLightClip.length.
            pathAnimator.SetTrigger("IsHighLight");
            Timer.Schedule(this, pathHighLightClip.length,
                delegate ()
                {
                    pathAnimator.enabled = false;
                });
        }

        private void MoveCamera()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PlayAnimation();
            Sound.instance.PlayButton(Sound.Button.Default);
        }
    }
}
