// The start: boots the game in the stand-in engine to its main menu (GameHost plays the host's part).
// The save and settings folder is the first argument, else $GAME_DATA_PATH, else <temp>/game-example.
using System;
using System.IO;
using UnityEngine;

string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-example");
Directory.CreateDirectory(dataPath);
string settingsFile = Path.Combine(dataPath, "settings.set");
bool hadSettings = File.Exists(settingsFile);
Console.WriteLine($"Persistent data path: {dataPath}");
Console.WriteLine(hadSettings ? "settings.set exists: SettingsManager reads it." : "No settings.set yet: SettingsManager starts from its defaults.");

bool menu = GameHost.Boot(dataPath, 20000);

foreach (var e in PlayerLoop.Exceptions) Console.WriteLine($"Script exception: {e}");
if (!hadSettings && File.Exists(settingsFile)) Console.WriteLine($"settings.set written: {settingsFile}");
Console.WriteLine(menu ? "Main menu reached." : "Main menu not reached.");
return menu ? 0 : 1;
