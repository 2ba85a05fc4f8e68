/*
 * On each entry into its animator state, picks a random flyIndex from 0 to 3, since the integer
 * Random.Range excludes its upper bound.
 */
using UnityEngine;

public class FlySubStateMachine : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        var r = Random.Range(0,4);
        animator.SetInteger("flyIndex", r);
    }
}
