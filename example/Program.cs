using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: a console host that does the engine's part. It loads scene 0, as the engine does
    /// at launch, then reads typed commands from standard input, one a line, running frames of
    /// 1/60 s. Options: --seed N (Random), --screen WxH (the screen's size, 1920x1080 by default),
    /// --pro (the pro edition).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 1;
            int width = 1920, height = 1080;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--pro") RangeScene.Pro = true;
                else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--screen")
                {
                    string[] wh = args[++i].Split('x');
                    width = int.Parse(wh[0], CultureInfo.InvariantCulture);
                    height = int.Parse(wh[1], CultureInfo.InvariantCulture);
                }
            }
            Engine.Reset(seed);
            Engine.Output = line => Console.WriteLine("  | " + line);
            Screen.SetResolution(width, height, true);
            Scenes.Register();
            Host host = new Host(Console.Out);
            host.Execute("load 0");
            string line;
            while ((line = Console.ReadLine()) != null) host.Execute(line);
            Engine.Quit();
            return 0;
        }
    }
}
