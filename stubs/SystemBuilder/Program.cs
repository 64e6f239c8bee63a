// Stand-in of the host program's tool SystemBuilder.exe: prints its arguments and exits.
using System;

class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine("SystemBuilder stand-in: " + string.Join(" ", args));
    }
}
