/*
 * Empty StateMachineBehaviour; attaching it to a state adds no behaviour.
 */
using UnityEngine;

public class UIButtonNormalAnimation : StateMachineBehaviour {
}
