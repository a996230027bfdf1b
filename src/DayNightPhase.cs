/*
 * Lists three day-night phases; declaration order gives Day 0, ReturnHome 1, Night 2.
 */
using UnityEngine;

namespace survivAnt
{
    public enum DayNightPhase
    {
        Day,
        ReturnHome,
        Night
    }
}
