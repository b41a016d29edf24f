// The engine's part of the game: loads the scene built in code, runs the frames, and plays the game
// from commands typed on standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Commands: show | click X | pick X N | type X TEXT | wait S | quit. X is a control's number from
/// the last show or its name. Each command is echoed as "> command"; lines starting with # are
/// comments. End of input ends the game as quit does.
/// </summary>
static class Program
{
    static int Main()
    {
        Engine.LoadScene(Scene.Build);
        Engine.Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (command == "quit" || command == "exit")
            {
                break;
            }
            switch (command)
            {
                case "show":
                    ScreenView.Show();
                    break;
                case "click":
                    if (Need(args, 1, "click X") && ScreenView.Click(args[0]))
                    {
                        Engine.Step();
                    }
                    break;
                case "pick":
                    if (Need(args, 2, "pick X N") && ScreenView.Pick(args[0], args[1].Trim()))
                    {
                        Engine.Step();
                    }
                    break;
                case "type":
                    // Everything after the control is the text, spaces included; none types nothing.
                    if (Need(args, 1, "type X TEXT") && ScreenView.Type(args[0], args.Length > 1 ? args[1] : ""))
                    {
                        Engine.Step();
                    }
                    break;
                case "wait":
                    float seconds;
                    if (Need(args, 1, "wait S") && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
                    {
                        Engine.Run(seconds);
                    }
                    else if (args.Length >= 1)
                    {
                        Console.WriteLine("! wait takes seconds, e.g. wait 2.5");
                    }
                    break;
                default:
                    Console.WriteLine("! unknown command: " + command + " (show, click X, pick X N, type X TEXT, wait S, quit)");
                    break;
            }
        }
        return 0;
    }

    static bool Need(string[] args, int count, string usage)
    {
        if (args.Length >= count)
        {
            return true;
        }
        Console.WriteLine("! usage: " + usage);
        return false;
    }
}
