// The start: builds the main scene, plays it, and takes a player's typed commands, printing the screen after each.
using System;
using UnityEngine;

var host = new Host();
Console.WriteLine(Host.Help);
Console.WriteLine(host.Start());
string line;
while (!host.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.WriteLine(host.Run(line));
}
if (!host.quit) Application.Quit();
