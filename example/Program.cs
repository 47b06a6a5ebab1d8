// Plays the game from commands on standard input, one a line (see Host).
using System;

Host.Start();
for (string line; (line = Console.ReadLine()) != null;) Console.Write(Host.Run(line));
