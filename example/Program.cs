// The start (plays Unity's part): launches the game, then runs the typed commands read from
// standard input, one a line, until it ends.
using System;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            // RANDOM_SEED, when set, makes a session repeatable (Unity seeds at random).
            string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
            if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
            Boot.Launch();
            string line;
            int number = 0;
            while ((line = Console.ReadLine()) != null)
            {
                number++;
                try
                {
                    Commands.Run(line);
                }
                catch (Exception e)
                {
                    if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Console.WriteLine("Error: line " + number + ": " + line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
                }
            }
            return 0;
        }
    }
}
