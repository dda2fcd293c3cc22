/*
 * ScriptableObject service that hands out a random enabled hint, always a different one from the
 * hint it returned last.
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
        currentHint = hints.Where(h => h.Enabled && h != currentHint).Random();

        return currentHint;
    }
}
}
