// Does the Unity scene's part: creates the manager, fills its inspector fields, starts it, presses
// one button wired to it for each argument (a public method's name, with an int after a colon where
// the method takes one, such as SetGameConsent:2), and quits. The ids are placeholders.
using UnityEngine;

var managerObject = new GameObject("AdMobManager");
var manager = managerObject.AddComponent<adMobManager>();
manager.AppID = "example-app";
manager.BannerIdHome = "example-banner-home";
manager.BannerIdGameplay = "example-banner-gameplay";
manager.interAndroidIDPlay = "example-inter-play";
manager.interAndroidIDGameFinish = "example-inter-level";
manager.interAndroidIDGameExit = "example-inter-exit";
manager.concentPromptObj = new GameObject("ConsentPrompt");
managerObject.SendMessage("Start");

foreach (var press in args)
{
    var parts = press.Split(':');
    if (parts.Length > 1) managerObject.SendMessage(parts[0], int.Parse(parts[1]));
    else managerObject.SendMessage(parts[0]);
}

managerObject.SendMessage("OnApplicationQuit");
