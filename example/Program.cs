// example/: the start. It loads the scene, shows the screen, then reads the player's commands from
// standard input, one a line, until the end or `quit`.
using System;

public static class Program
{
    public static void Main()
    {
        var scene = GameScene.Build();
        scene.Execute("screen");
        for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            if (!scene.Execute(line)) break;
        }
    }
}
