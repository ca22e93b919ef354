using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The energy dialog: how many lives there are and how long until the next one comes in.
/// </summary>
public class HealthUIView : MonoBehaviour
{
    public TextMeshProUGUI CountText;
    public TextMeshProUGUI TimerText;
    public GameObject TimerContainer;
    public Button CloseButton;

    void Awake()
    {
        CloseButton.onClick.AddListener(() => Dialogs.Close(this));
    }

    public void Show()
    {
        UpdateView();
    }

    /// <summary>
    /// The refill button: Health.HealthPrice gold fills the energy up. Nothing is spent while the
    /// energy is full or the gold is short.
    /// </summary>
    public void BuyHealth()
    {
        var resources = DataBase.instance.ResourcesData;
        if (resources.Health.Value.Data.TimeLeft < 0 || resources.Gold.Value < Health.HealthPrice)
        {
            return;
        }
        resources.Gold.Value -= Health.HealthPrice;
        resources.Health.Value = resources.Health.Value.Full();
        PersistentStorage.Save();
    }

    /// <summary>
    /// The time to the next life runs down while the dialog is open.
    /// </summary>
    void Update()
    {
        UpdateView();
    }

    void UpdateView()
    {
        var health = DataBase.instance.ResourcesData.Health.Value.Data;
        CountText.text = health.Count.ToString();
        // A full count has no next life to wait for.
        TimerContainer.SetActive(health.TimeLeft >= 0);
        TimerText.text = health.timerString;
    }
}
