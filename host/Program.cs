// Runs the game: loads the main scene and steps the frame loop until the game quits or the frame count given on the
// command line (default 600, ten seconds at 60 frames a second) is reached. Like Unity, it keeps the frames to real
// time. The game's log goes to the console.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace MazeRunner.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            MainScene.Load();
            var clock = Stopwatch.StartNew();
            int ran = 0;
            while (ran < frames && !FrameLoop.QuitRequested)
            {
                FrameLoop.Step();
                ran++;
                int ahead = (int)(ran * FrameLoop.DefaultDeltaTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
            Console.WriteLine(FrameLoop.QuitRequested ? "The game quit after " + ran + " frames." : "Stopped after " + ran + " frames.");
            return 0;
        }
    }
}
