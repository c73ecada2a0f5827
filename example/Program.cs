// The start of Eye Defender: builds the scene, then plays the input lines of standard input (or of a file).
//   dotnet run --project example [-- [--data DIR] [--seed N] [FILE]]
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = null, file = null;
        int seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") dataPath = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else file = args[i];
        }
        var session = new Session(Console.Out, dataPath, seed);
        var input = file == null ? Console.In : new StreamReader(file);
        string line;
        while ((line = input.ReadLine()) != null)
            if (!session.Do(line)) return;
        session.Do("quit");
    }
}
