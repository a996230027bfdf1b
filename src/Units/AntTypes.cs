/*
 * Two ant kinds, Worker (0) and Fighter (1), marked Serializable.
 */
using System;
using UnityEngine;

namespace survivAnt.Units
{
    [Serializable]
    public enum AntTypes
    {
        Worker,
        Fighter
    }
}
