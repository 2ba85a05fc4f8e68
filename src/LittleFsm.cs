/*
 * A small state machine: each registered state may have an action that runs when the machine
 * enters it. Setting the state it is already in runs nothing; a state registered without an
 * action is a plain marker.
 */
using System;
using System.Collections.Generic;

public class LittleFsm<TState>
{
    private readonly Dictionary<TState, Action> enterActions = new Dictionary<TState, Action>();
    private TState curState;
    private bool hasState;

    public TState GetCurState
    {
        get { return curState; }
    }

    public void RegistState(TState state, Action onEnter = null)
    {
        enterActions[state] = onEnter;
    }

    public void SetState(TState state)
    {
        if (hasState && EqualityComparer<TState>.Default.Equals(curState, state))
        {
            return;
        }
        curState = state;
        hasState = true;
        Action onEnter;
        if (enterActions.TryGetValue(state, out onEnter) && onEnter != null)
        {
            onEnter();
        }
    }
}
