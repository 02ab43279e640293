// The bug-report screen's widgets, and the reporter that files its reports (on the UI, so a report still goes out after the screen closes).
using System.Collections.Generic;
using ITBugReporter;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Content
    {
        static partial void MenuScene_BugReport(UIManager manager, GameObject ui)
        {
            UIScreen_BugReport screen = manager.screen_BugReport;
            GameObject go = screen.gameObject;
            screen.reporter = Child("BugReporter", ui).AddComponent<ITBugReporterManager>();
            screen.reporter.screenshotPreview = Child("ScreenshotPreview", go).AddComponent<RawImage>();
            screen.title = Child("Title", go).AddComponent<InputField>();
            screen.description = Child("Description", go).AddComponent<InputField>();
            screen.email = Child("Email", go).AddComponent<InputField>();
            screen.screenshot = Child("Screenshot", go).AddComponent<Toggle>();
            screen.category = Child("Category", go).AddComponent<Dropdown>();
            screen.category.AddOptions(new List<string> { "Bugs", "Feedback" });
            screen.Message = Label("Message", go);
            screen.submit = Btn("BTN_Submit", go, screen.OnSubmit).GetComponent<Button>();
            Btn("BTN_Back", go, screen.OnBack);
        }
    }
}
