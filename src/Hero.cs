/*
 * Serializable hero data: name, sprite and four numeric stat values.
 */
using UnityEngine;
using System;

[Serializable]
public struct Hero
{
    public string name;
    public Sprite sprite;
    public float power;
    public float coin;
    public float companions;
    public float griffin;
}
