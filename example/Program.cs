using System;

// Each line of standard input is FRAMES KEY KEY ...: that many frames of 1/60 s with those keys held, then one
// line of what the screen shows.
var level = Level.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length != 0)
    {
        Console.WriteLine(level.Play(line));
    }
}
