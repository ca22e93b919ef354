/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;
using RaceForNuts;
using DevToDev;

public class Boosters : MonoBehaviour
{
}
