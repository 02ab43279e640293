// The start: boots the game's "Entry" scene on the engine stand-in, runs the frame loop until Application.Quit,
// and reads lines from standard input as the devices (see README.md: key names, "click NAME", "type NAME TEXT", "set NAME VALUE",
// "mouse X Y", "press", "release", "wait N").
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Content.Register();
            EngineLoop.Boot("Entry", typeof(GameLoader).Assembly);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            bool paced = !Console.IsInputRedirected;
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            int waitFrames = 0;
            while (!EngineLoop.QuitRequested)
            {
                string line;
                if (waitFrames > 0)
                {
                    waitFrames--;
                }
                else if (lines.TryTake(out line))
                {
                    waitFrames = Execute(line);
                }
                else if (lines.IsCompleted)
                {
                    Application.Quit();
                }
                EngineLoop.Step();
                frames++;
                if (paced)
                {
                    int ahead = (int)(frames * EngineLoop.FrameTime * 1000 - clock.ElapsedMilliseconds);
                    if (ahead > 0)
                    {
                        Thread.Sleep(ahead);
                    }
                }
            }
            return 0;
        }

        // Carries out one input line before the next frame; returns how many frames to let pass after it.
        // What a handler reached by the line throws is logged and the loop goes on, as the engine does.
        public static int Execute(string line)
        {
            try
            {
                return Dispatch(line);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return 0;
            }
        }

        static int Dispatch(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return 0;
            }
            switch (words[0])
            {
                case "wait":
                    return words.Length > 1 ? int.Parse(words[1]) : 1;
                case "click":
                    Click(line.Trim().Substring(5).Trim());
                    return 0;
                case "type":
                    string[] typed = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    TypeInto(typed[1], typed.Length > 2 ? typed[2].Trim() : "");
                    return 0;
                case "set":
                    Set(words[1], words[2]);
                    return 0;
                case "mouse":
                    EngineLoop.SetMousePosition(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
                    return 0;
                case "press":
                    EngineLoop.SetMouseButton(0, true);
                    return 0;
                case "release":
                    EngineLoop.SetMouseButton(0, false);
                    return 0;
            }
            foreach (string name in words[0].Split('+'))
            {
                KeyCode key;
                if (Enum.TryParse(name, true, out key))
                {
                    EngineLoop.PressKeys(key);
                }
                else
                {
                    Console.WriteLine("Unknown input: " + name);
                }
            }
            return 0;
        }

        // Clicks the active control (Button, Toggle) whose GameObject is named so, as the EventSystem would.
        public static bool Click(string name)
        {
            foreach (Selectable control in UnityEngine.Object.FindObjectsOfType<Selectable>())
            {
                IPointerClickHandler handler = control as IPointerClickHandler;
                if (control.name == name && handler != null)
                {
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                    return true;
                }
            }
            Console.WriteLine("No active control named " + name);
            return false;
        }

        // Types TEXT into the active InputField named so: its text changes, then the edit ends.
        static void TypeInto(string name, string text)
        {
            InputField field = Find<InputField>(name);
            if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            else
            {
                Console.WriteLine("No active input field named " + name);
            }
        }

        // Drags the active Slider named so to VALUE, or picks the option of that index in the active Dropdown named so.
        static void Set(string name, string value)
        {
            Slider slider = Find<Slider>(name);
            Dropdown dropdown = slider == null ? Find<Dropdown>(name) : null;
            if (slider != null)
            {
                slider.value = float.Parse(value);
            }
            else if (dropdown != null)
            {
                dropdown.value = int.Parse(value);
            }
            else
            {
                Console.WriteLine("No active slider or dropdown named " + name);
            }
        }

        static T Find<T>(string name) where T : Selectable
        {
            foreach (T control in UnityEngine.Object.FindObjectsOfType<T>())
            {
                if (control.name == name && control.IsInteractable())
                {
                    return control;
                }
            }
            return null;
        }
    }
}
