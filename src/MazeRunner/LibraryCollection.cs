/*
 * Keeps a string list on a Unity component, filled from serialized data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MazeRunner
{
public class LibraryCollection : MonoBehaviour
{
#pragma warning disable 169 // "The private field is never used".
#pragma warning disable 649 // "The private field is never assigned".

    /// <summary>
    /// Unity's serializer assigns this, hence the suppressed warnings.
    /// </summary>
    [SerializeField]
    List<string> libraryCollection;

#pragma warning restore 649
#pragma warning restore 169
}
}
