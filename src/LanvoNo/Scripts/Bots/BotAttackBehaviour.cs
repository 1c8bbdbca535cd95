/*
 * Animator state behaviour. Entering the state sends "Method1" to the animator's GameObject.
 * Leaving it resets the DamageTaken trigger, so a pending hit does not carry into later states.
 */
using UnityEngine;

public class BotAttackBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SendMessage("Method1");
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger("DamageTaken");
    }
}
