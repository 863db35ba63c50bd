/*
 * Holds the start amount, end amount and comma option for TextAmountIncrease steps.
 */
using UnityEngine;

public class OrcaAnimTextIncreaseData : MonoBehaviour
{
    public int StartingAmount;
    public int FinishAmount;
    public bool AddCommas;
}
