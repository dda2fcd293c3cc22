/*
 * Serializable hint entry holding a serialized string and an enabled flag, so a hint asset can
 * switch individual hints off.
 */
using System;
using Sticky.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace MazeRunner
{
[Serializable]
public class Hint
{
    [SerializeField]
    private SerializedString text;

    [SerializeField]
    private bool enabled = true;

    public bool Enabled { get { return enabled; } set { enabled = value; } }
    public SerializedString Text { get { return text; } set { text = value; } }
}
}
