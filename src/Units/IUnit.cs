using UnityEngine;

namespace survivAnt.Units
{
    // Interface to model different movement behaviors
    public interface IUnit
    {
        // returns true if unit can answer movement requests (i.e. it is not dead, it is not in combat)
        bool IsMoveable();

        // athe unit starts to approach the "other" unit and fight it
        void StartApproachingAndFighting(Behaviours.Fightable other);

        // athe unit stops approaching / fightning
        void StopApproachingAndFighting();

        // Lets the unit die
        void Die();

        // Starts / Stops playing the fighting animation for the unit, if any
        void StartFightingAnimation();

        /// <summary>
        /// Walking and fighting animations are started and stopped in pairs.
        /// </summary>
        void StopFightingAnimation();

        void StartWalkingAnimation();
        void StopWalkingAnimation();
        /// <summary>
        /// Refreshes whatever display the unit shows.
        /// </summary>
        void UpdateUI();
    }
}
