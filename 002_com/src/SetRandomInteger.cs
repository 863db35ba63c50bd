/*
 * On entering the state, sets the named integer animator parameter to a random value from
 * MinValueInclusive up to but not including MaxValueExclusive. For example, 0 and 3 give 0, 1 or
 * 2.
 */
using UnityEngine;

public class SetRandomInteger : StateMachineBehaviour
{
    [SerializeField]
    private string ParameterName;
    [SerializeField]
    private int MinValueInclusive;
    [SerializeField]
    private int MaxValueExclusive;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetInteger(ParameterName, Random.Range(MinValueInclusive, MaxValueExclusive));
    }
}
