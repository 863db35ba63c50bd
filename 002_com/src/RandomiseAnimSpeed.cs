/*
 * Gives an animator a random playback speed between minSpeed and maxSpeed while this state is
 * active. It saves the previous speed on entry and restores it on exit.
 */
using UnityEngine;

public class RandomiseAnimSpeed : StateMachineBehaviour 
{
    private float entranceSpeed;
    public float minSpeed = 0.8f;
    public float maxSpeed = 1.2f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null)
        {
            entranceSpeed = animator.speed;
            animator.speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null)
        {
            animator.speed = entranceSpeed;
        }
    }
}
