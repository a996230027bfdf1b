/*
 * Empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace survivAnt.Props
{
    public class Torch : MonoBehaviour
    {
    }
}
