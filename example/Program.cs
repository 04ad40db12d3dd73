using System;

/// <summary>
/// The start: plays the host's part for the game's scripts. Each line on standard input is one
/// moment of play (see Player.Commands); the program ends on end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player.Start();
        Console.WriteLine("ready; commands: " + Player.Commands);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Player.Do(line));
        }
    }
}
