/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using Sticky.Models;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class PublicUserContentHandler : MonoBehaviour
{
}
