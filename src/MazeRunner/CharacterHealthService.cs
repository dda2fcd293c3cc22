/*
 * An empty service that adds nothing to BasicService.
 */
using MazeRunner;
using Sticky.Utils.Services;
using UnityEngine;
using Sticky.Utils.Data;
using Store;
using Sticky.Utils;

namespace MazeRunner
{
    public class CharacterHealthService : BasicService 
    {}
}
