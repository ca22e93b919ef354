using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a completed level: the coins for completing it, for the time left and for the
/// coins picked up, their sum, and the life given back. SceneController listens to the home
/// button; the scene wires the next button to SceneController.NextLevel.
/// </summary>
public class CompleteUIVIew : MonoBehaviour
{
    public TextMeshProUGUI completeCoinsText;
    public TextMeshProUGUI timeCoinsText;
    public TextMeshProUGUI collectedCoinsText;
    public TextMeshProUGUI totalCoinsText;
    public GameObject lifeReward;

    public Button _homeButton;
    public Button _nextButton;

    public void Show(int completeCoins, int timeCoins, int collectedCoins, bool addLife)
    {
        completeCoinsText.text = completeCoins.ToString();
        timeCoinsText.text = timeCoins.ToString();
        collectedCoinsText.text = collectedCoins.ToString();
        totalCoinsText.text = (completeCoins + timeCoins + collectedCoins).ToString();
        lifeReward.SetActive(addLife);
        gameObject.SetActive(true);
    }
}
