// Eleven Eleven in the console, with the engine stand-in doing Unity's part. Each line typed is a command:
// a button's name clicks it, "tap" touches the screen, "click" clicks it with the mouse, "wait" lets a second pass; end of input quits.
// After each command the screen is printed.
using System;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Type a button's name to click it, tap to touch the screen, click to click it, wait to let a second pass.");
        Scenes.Start();
        Console.Write(Scenes.Screen());
        // ReadLine gives null at end of input, which ends the loop and the game.
        for (string command = Console.ReadLine(); command != null; command = Console.ReadLine())
        {
            command = command.Trim();
            if (command == "tap" || command == "click")
            {
                // Only "click" comes as a mouse click; "tap" comes as a touch.
                Scenes.Tap(command == "click");
            }
            else if (command == "wait")
            {
                Scenes.Wait();
            }
            else if (!Scenes.Click(command))
            {
                Console.WriteLine("No button \"" + command + "\" to click here.");
                // Nothing happened, so the screen is not printed again.
                continue;
            }
            Console.Write(Scenes.Screen());
        }
    }
}
