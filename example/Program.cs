// Starts the game's menu and answers the player's commands, one a line: see README.md.
using System;
using System.Globalization;
using System.IO;

Scene scene = Scene.Build(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "puzzle-example"));
Console.Write(scene.Show());
// ReadLine returns null at the end of input, so piped commands run in turn and the program stops
// when they run out.
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Words are parsed with the invariant culture, so coordinates and seconds always use a dot for
    // decimals, whatever the machine's locale.
    Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
    // A blank line has no words and reads as "", which falls through to the default and prints the
    // commands.
    switch (words.Length == 0 ? "" : words[0])
    {
        case "profile": scene.Profile(words[1]); break;
        case "tap": scene.Tap(number(1), number(2)); break;
        case "drag": scene.Drag(number(1), number(2), number(3), number(4)); break;
        case "back": scene.Back(); break;
        case "wait": scene.Wait(number(1)); break;
        case "show": Console.Write(scene.Show()); break;
        default: Console.WriteLine("commands: profile NAME, tap X Y, drag X1 Y1 X2 Y2, back, wait S, show"); break;
    }
}
