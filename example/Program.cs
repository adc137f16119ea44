using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part of starting the game: loads the table, then takes a button name or
/// "wait SECONDS" a line and prints what the screen shows after it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Table.Load();
        Engine.Run(Time.deltaTime);
        Console.WriteLine(Table.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Engine.Run(seconds);
            }
            else
            {
                string answer = Table.Press(line.Trim());
                if (answer != null)
                {
                    Console.WriteLine(answer);
                }
            }
            Console.WriteLine(Table.Screen());
        }
    }
}
