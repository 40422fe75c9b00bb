// The host: starts the stand-in server, builds the scene, runs the game's start for a user while
// running frames, and prints what the player would see.
// Usage: dotnet run --project example -- <user id> [--offline]
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

var offline = args.Contains("--offline");
var userGuid = Guid.Parse(args.First(arg => !arg.StartsWith("--")));
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));

using var server = new StaticFileServer(StaticFileServer.DefaultRoot, StaticFileServer.FreePort());
Host.Install();
var scene = AppScene.Build(server.Url);
if (offline)
{
    Application.internetReachability = NetworkReachability.NotReachable;
}

scene.LoaderLabel.Changed = text => Console.WriteLine("loader: " + text.Replace("\n", " "));
var download = scene.Startup.DownloadMissingContent(userGuid).GetAwaiter();
while (!download.IsCompleted)
{
    Host.Frame();
    Thread.Sleep(1);
    if (scene.Fader.transform.childCount > 0)
    {
        var dialog = scene.Fader.transform.GetChild(0);
        Console.WriteLine($"dialog: {dialog.GetChild(0).GetComponent<TextMeshProUGUI>().text}: {dialog.GetChild(1).GetComponent<TextMeshProUGUI>().text}");
        dialog.GetChild(3).GetComponent<Button>().onClick.Invoke();
    }
}

Console.WriteLine("result: " + download.GetResult());
Console.WriteLine("extracted into " + Application.persistentDataPath + ":");
foreach (var file in Directory.Exists(Application.persistentDataPath) ? Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories) : new string[0])
{
    Console.WriteLine("  " + Path.GetRelativePath(Application.persistentDataPath, file));
}
