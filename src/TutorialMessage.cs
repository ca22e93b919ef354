/*
 * MonoBehaviour whose Start and Update methods are empty, so it adds no behaviour.
 */
using UnityEngine;
using TMPro;

public class TutorialMessage : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
