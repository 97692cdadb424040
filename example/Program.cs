// The host's part, as Unity plays it: an object with the start component Main, then frames.
// Usage (from the repo root): dotnet run --project example -- [frames]
using System;
using System.IO;
using UnityEngine;

int frames = args.Length > 0 ? int.Parse(args[0]) : 120;
Application.dataPath = Path.GetFullPath("Assets");

new GameObject("Main").AddComponent<Main>();
for (int i = 0; i < frames; i++)
{
    Engine.Step();
}
Console.WriteLine("Ran " + frames + " frames.");
