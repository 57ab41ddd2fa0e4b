// Starts the game: builds the scene, runs it on the engine stand-in and reads commands that stand
// in for the player's touches and buttons, one a line: play, tap, continue, cancel, wait S.
// After each command but wait a tenth of a second passes; then one line shows the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

Scene scene = Scene.Build();
UIController ui = scene.ui;
Engine.Run(0.1f);
Console.WriteLine(Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    switch (words[0])
    {
        case "play": scene.gameplay.StartGame(); break;
        case "tap": Engine.Click(); break;
        case "continue": scene.gameplay.Continue(); break;
        case "cancel": scene.gameplay.CancelContinue(); break;
        case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
        default: Console.WriteLine("commands: play, tap, continue, cancel, wait S"); continue;
    }
    if (words[0] != "wait")
        Engine.Run(0.1f);
    Console.WriteLine(Screen());
}

static bool Shown(Component c) => c.transform.localScale.x > 0;

string Screen()
{
    string screen = ui.gameplayCanvas.alpha > ui.menuCanvas.alpha ? "[gameplay]" : "[menu]";
    screen += $" {ui.stageIdentifier.text} | score {ui.scoreTxt.text} | knives {new string('|', ui.knifeFilledPlaces.Count(icon => icon != null))}";
    if (Shown(ui.senjataPakEko))
        screen += $" | {ui.senjataPakEko.text}";
    if (Shown(ui.masukPakEkoTxt))
        screen += $" | {ui.masukPakEkoTxt.text}";
    if (ui.notificationFader.activeSelf)
        screen += $" | {ui.notificationTxt.text}";
    if (Shown(ui.continueParent.transform))
        screen += $" | continue? {ui.continueFillCountdown.text}" + (Shown(ui.continueCancel.transform) ? " [cancel]" : "");
    return "> " + screen;
}
