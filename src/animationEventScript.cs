/*
 * Calls AttackStart on weaponhandlingscript.w when the animator enters the attached state, and
 * calls AttackEnd when it leaves.
 */
using UnityEngine;
using BSPImporter;
using UnityEngine.UI;

public class animationEventScript : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        weaponhandlingscript.w.AttackStart();
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        weaponhandlingscript.w.AttackEnd();
    }
}
