// Starts the player at MainScene and takes commands from standard input (see Host.Run).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.LogSink = s => Console.Error.WriteLine(s);
        Host.Boot();
        Host.Wait(1f);
        Host.Run(Console.In, Console.Out);
    }
}
