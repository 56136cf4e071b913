// The start: does Unity's part on this machine. Starts the game at scene 1 (the title), plays the commands
// read from standard input and prints what the screen shows after each.
using System;
using UnityEngine;

Scenes.Register();
EngineHost.Boot(1, Environment.TickCount);
Console.WriteLine(Commands.Screen());
string line;
while (!EngineHost.quit && (line = Console.ReadLine()) != null)
{
    if (line.Trim() == "") continue;
    Commands.Run(line);
    Console.WriteLine(Commands.Screen());
}
