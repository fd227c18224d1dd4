// Plays the game's scene from commands on standard input, one a line (see README.md).
using System;

Scene.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Scene.Do(line);
    Console.Write(Scene.State());
}
