using System;

// Starts the game's scene and takes the player's input from standard input, a command a line.
public static class Program
{
    public static void Main()
    {
        Game game = new Game();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.Write(game.Do(line));
            }
        }
    }
}
