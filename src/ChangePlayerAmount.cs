/*
 * Forwards a click to the player-count controller, raising or lowering the count per Increase.
 */
using UnityEngine;

public class ChangePlayerAmount : MonoBehaviour
{
    public PlayerAmount PlayerAmountController;
    public bool Increase = true;

    void OnClick()
    {
        PlayerAmountController.ChangePlayerAmount(Increase);
    }
}
