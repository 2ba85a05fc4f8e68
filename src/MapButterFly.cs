/*
 * Drives a map butterfly using Spine animations and DOTween tweens. Move places it at a spot plus
 * a local offset and starts idling. FlyByStraight and FlyByCurve convert local points to world
 * space and hand them to Fly, which tweens along the path and switches back to idle when it ends.
 * Starting the "idle" animation launches a periodic wing-sound loop, and starting any other
 * animation stops it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;

public class MapButterFly : MonoBehaviour
{
    public SkeletonGraphic spine;
    public AnimationCurve flyInCurve;
    public float FlyMoveDuration = 3.5f;
    public float MidPointDeta = -100;
    public float scale = 1f;
    public float LandStartScale = 2.5f;
    public Vector3 offset = new Vector3(45f, -45f, 0f);
    public float ButterflyWingSoundPeriod = 5f;
    public float ButterflyWingSoundStartWait = 3.3f;
    private Vector3 _offset = Vector3.zero;
    
    private void Start()
    {
        spine.AnimationState.Start += AnimationState_Start;
    }

    /// <summary>
    /// The local offset turned into a world-space displacement by converting two points and taking
    /// their difference. It is cached, but recomputed on every read while the result is zero.
    /// </summary>
    private Vector3 Offset
    {
        get
        {
            if (_offset == Vector3.zero)
            {
                _offset = toWorldPos(offset) - toWorldPos(Vector3.zero);
            }

            return _offset;
        }
    }

    bool stopButterflyWingSound;
    private Coroutine wingSoundRoutine;
    private GameObject target;

    /// <summary>
    /// Creates the helper object once, under this butterfly's parent, so toWorldPos converts points
    /// in the parent's local space.
    /// </summary>
    private void setTarget()
    {
        if (target == null)
        {
            target = new GameObject();
            target.transform.parent = transform.parent;
        }
    }
    
    private void AnimationState_Start(TrackEntry trackEntry)
    {
        if (trackEntry.animation.name == "idle")
        {
            stopButterflyWingSound = false;
            if (wingSoundRoutine != null)
            {
                StopCoroutine(wingSoundRoutine);
            }
            wingSoundRoutine = StartCoroutine(PlayButterflyWingSound());
        }
        else
        {
            // A non-idle start ends the running sound loop at its next wake-up.
            stopButterflyWingSound = true;
        }
    }

    IEnumerator PlayButterflyWingSound()
    {
        yield return new WaitForSeconds(ButterflyWingSoundStartWait);
        while (!stopButterflyWingSound)
        {
            Sound.instance.Play(Sound.Others.Butterfly_Map_Idle, 1f);
            yield return new WaitForSeconds(ButterflyWingSoundPeriod);
        }
    }

    private void Update()
    {
    }
    
    static TweenCallback aor;
    public void Move(Vector3 targetPos)
    {
        transform.localScale = new Vector3(scale, scale, 1f);
        gameObject.SetActive(true);
        transform.localPosition = targetPos + offset;
        transform.DORotate(new Vector3(0, 0, 45), 0.1f);
        spine.AnimationState.SetAnimation(0, "idle", true);
    }

    public void Fly(Vector3[] waypoints)
    {
        // Only the first and last waypoints are shifted, so a curve's middle point keeps its
        // position. The caller's array is changed in place.
        waypoints[0] += Offset;
        waypoints[waypoints.Length - 1] += Offset;
        transform.localScale = new Vector3(scale, scale, 1f);
        gameObject.SetActive(true);
        Vector3 firstWayPoint = waypoints[0];
        transform.position = firstWayPoint;
        Vector3 nextWayPoint = waypoints[waypoints.Length - 1] - waypoints[0];
        float rotation_y = Vector2.Angle(new Vector2(0f, 1f), nextWayPoint) * (nextWayPoint.x > 0 ? -1 : 1);
        spine.AnimationState.SetAnimation(0, "fly", true);
        // Three or more points give a smooth CatmullRom curve and two give a straight line.
        // SetLookAt turns the butterfly toward the path just ahead.
        transform.DOPath(waypoints, FlyMoveDuration, waypoints.Length > 2 ? PathType.CatmullRom : PathType.Linear, PathMode.TopDown2D).SetLookAt(0.01f).SetEase(flyInCurve).OnComplete(() =>
        {
            spine.AnimationState.SetAnimation(0, "idle", true);
        }).OnUpdate(() =>
        {
        });
    }

    public void FlyByStraight(Vector3 startPos, Vector3 endPos)
    {
        endPos = toWorldPos(endPos);
        startPos = toWorldPos(startPos);
        var wayPoints = new[] {startPos, endPos};
        Fly(wayPoints);
    }

    public void FlyByCurve(Vector3 startPos, Vector3 endPos)
    {
        var middlePos = XUtils.GetMiddlePoint(startPos, endPos, MidPointDeta);
        endPos = toWorldPos(endPos);
        middlePos = toWorldPos(middlePos);
        startPos = toWorldPos(startPos);
        var wayPoints = new[] {startPos, middlePos, endPos};
        Fly(wayPoints);
    }

    public void LandFall()
    {
        transform.localScale = new Vector3(LandStartScale, LandStartScale, 1f);
        // With the defaults it shrinks from 2.5 to 1 over 3.5 seconds, the same length as a
        // flight.
        transform.DOScale(scale, FlyMoveDuration);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Positions the helper object at the local point and reads back its world position.
    /// </summary>
    private Vector3 toWorldPos(Vector3 lpos)
    {
        setTarget();
        target.transform.localPosition = lpos;
        return target.transform.position;
    }
}
