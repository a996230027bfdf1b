/*
 * A pushdown state machine for unit AI. The constructor seeds a bottom state. AddState exits the
 * current state, then pushes and enters the new one. RemoveCurrentState pops and exits the top
 * state, then enters the one beneath again. Update and the trigger methods forward to whichever
 * state is on top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace survivAnt.AI
{
  public class AIStateStack
  {

    Stack<IAIState> stateStack = new Stack<IAIState>();
    public IAIState CurrentState {get; private set;}

    public AIStateStack(IAIState defaultState)
    {
      this.stateStack.Push(defaultState);
      this.CurrentState = defaultState;
    }

    public void AddState(IAIState stateInstance)
    {
      CurrentState.ExitState();
      stateStack.Push(stateInstance);
      this.CurrentState = stateInstance;
      CurrentState.EnterState();
    }

    public void RemoveCurrentState()
    {
      // Popping the bottom state empties the stack, and Peek then throws. The state beneath also
      // runs EnterState again, so any setup it does repeats on resume.
      this.stateStack.Pop().ExitState();
      this.CurrentState = this.stateStack.Peek();
      CurrentState.EnterState();
    }

    public void Update()
    {
      CurrentState.UpdateState();
    }

    public void OnTriggerEnter (Collider other)
    {
      CurrentState.OnTriggerEnter(other);
    }

    public void OnTriggerStay (Collider other)
    {
      CurrentState.OnTriggerStay(other);
    }
  }
}
