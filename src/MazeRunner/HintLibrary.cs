/*
 * ScriptableObject service that hands out a random enabled hint, a different one from the
 * hint it returned last whenever another enabled hint exists.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;
using SLinq;
using Sticky.Utils;

namespace MazeRunner
{
public class HintLibrary : ScriptableObject, IService
{
    [SerializeField]
    private Hint[] hints;

    private Hint currentHint;

    public Hint GetHint()
    {
        if (Array.Exists(hints, h => h.Enabled && h != currentHint))
            currentHint = hints.Where(h => h.Enabled && h != currentHint).Random();

        return currentHint;
    }
}
}
