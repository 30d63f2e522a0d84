/*
 * Keeps a coin count that AddCoin raises and DeleteCoin lowers by the given amount.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public int coinCount;

    public void AddCoin(int count)
    {
        coinCount += count;
    }

    public void DeleteCoin(int count)
    {
        coinCount -= count;
    }
}
