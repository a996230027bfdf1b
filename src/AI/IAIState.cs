/*
 * Contract for an AI state: enter, update and exit hooks, plus collider-trigger callbacks.
 */
using UnityEngine;

namespace survivAnt.AI
{
    public interface IAIState
    {
        void EnterState();
        void UpdateState();
        void ExitState();
        void OnTriggerEnter(Collider other);
        void OnTriggerStay(Collider other);
    }
}
