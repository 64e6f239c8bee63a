// Stand-in of the host program's tool InstallationManager.exe: prints its arguments and exits.
using System;

class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine("InstallationManager stand-in: " + string.Join(" ", args));
    }
}
