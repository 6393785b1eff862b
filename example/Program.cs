// Starts the game and plays it from typed lines: tap, press NAME, wait SECONDS, look, ads ready|skipped|failed|none, quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;

public static class Program
{
    const string Usage = "Commands: tap, press NAME, wait SECONDS, look, ads ready|skipped|failed|none, quit; # starts a comment.";

    /// <summary>
    /// The optional argument names the file that keeps the saved data between runs.
    /// </summary>
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;

            var argument = words.Length > 1 ? words[1].Trim() : "";
            float seconds;
            switch (words[0])
            {
                case "tap":
                    Host.Tap();
                    break;
                case "press":
                    if (!Host.Press(argument)) Console.WriteLine("There is no button " + argument + " to press.");
                    break;
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                    Host.Wait(seconds);
                    break;
                case "look":
                    Console.Write(Host.Look());
                    break;
                case "ads" when argument == "ready" || argument == "skipped" || argument == "failed" || argument == "none":
                    Advertisement.Ready = argument != "none";
                    Advertisement.Result = argument == "skipped" ? ShowResult.Skipped : argument == "failed" ? ShowResult.Failed : ShowResult.Finished;
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine(Usage);
                    break;
            }

            // Unity draws no frame of a new scene before its Start has run.
            if (Engine.SceneLoaded) Engine.Frame();
        }
    }
}
