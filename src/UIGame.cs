using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD: the health text and the win and lose panels.
/// </summary>
public class UIGame : MonoBehaviour
{
    public Text hpText;
    public GameObject winPanel;
    public GameObject losePanel;
    public GameObject[] stars;

    public void SetHP(float hp)
    {
        hpText.text = ((int)hp).ToString();
    }

    public void Complete(bool won, int starCount)
    {
        if (won)
        {
            winPanel.active = true;
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].active = i < starCount;
            }
        }
        else
        {
            losePanel.active = true;
        }
    }
}
