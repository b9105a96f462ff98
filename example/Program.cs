using System;
using System.IO;

/// <summary>
/// Starts the game as the player would, prints what it shows, then takes the player's commands
/// from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(dataPath);
        Host.Boot(dataPath);
        Console.WriteLine(Host.Status());
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line, Console.Out))
        {
        }
    }
}
