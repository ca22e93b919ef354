/*
 * Displays a collected/total coin count in a text label, redrawing it after every change,
 * including inspector edits via OnValidate.
 */
using UnityEngine;
using TMPro;

public class CoinsCounter : MonoBehaviour {
    public TextMeshProUGUI label;
    public int collected;
    public int total;

    void OnValidate () {
        UpdateView();
    }

    public void UpdateView () {
        label.text = collected + "/" + total;
    }

    public void Set (int collected, int total) {
        this.collected = collected;
        this.total = total;
        UpdateView();
    }

    public void Add () {
        Add(1);
    }

    /// <summary>
    /// Nothing is clamped: a negative count lowers collected, and collected may exceed total.
    /// </summary>
    public void Add (int count) {
        collected += count;
        UpdateView();
    }

    public void Clear () {
        collected = 0;
        UpdateView();
    }
}
