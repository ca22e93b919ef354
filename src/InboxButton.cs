/*
 * Shows how many life requests are pending, polls that count every 20 seconds, and opens the
 * requests inbox when clicked.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InboxButton : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI counterField;

    public void Awake()
    {
        // Starts hidden and appears only when the count callback reports at least one request.
        gameObject.SetActive(false);
        UpdateState();
        YieldUtils.Run(UpdateRoutine());
    }

    IEnumerator UpdateRoutine()
    {
        // A destroyed Unity object tests false, so polling ends with the button. The realtime wait
        // ignores time scale.
        while (this)
        {
            UpdateState();

            yield return new WaitForSecondsRealtime(20);
        }
    }

    public void UpdateState()
    {
        Main.LifeRequestController.GetRequestsCount(count =>
        {
            gameObject.SetActive(count > 0);
            counterField.text = count.ToString();
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Dialogs.Show<LifeRequestsInbox>();
    }
}
