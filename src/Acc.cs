/*
 * Serializable group of acceleration, brake and maximum values, kept together as one setting.
 */
using System;

[Serializable]
public class Acc {
    public float Acceleration;
    public float Brake;
    public float Max;
}
