// Starts the game and plays it with the commands read from standard input, one a line (see README.md).
using System;

Host.Start();
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null) {
    Host.Run(line);
    Console.WriteLine(Host.Screen());
}
