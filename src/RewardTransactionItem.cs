/*
 * Component that only exposes a UI Text label for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardTransactionItem : MonoBehaviour
{
    public Text label;
}
