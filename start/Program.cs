// The start: plays the Unity host's part. It builds the scene objects that InitGame needs, runs
// frames in real time and turns typed lines into taps and drags.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using FairyGUI;
using Game.CrazyBus.Scripts;
using UnityEngine;

namespace CrazyBus.Start
{
    /// <summary>
    /// A background thread only queues console lines; Main alone handles them and runs frames, so a
    /// command never runs mid-frame.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each frame advances by this fixed step, about 16.67 ms, whatever time really passed.
        /// </summary>
        private const float frameTime = 1 / 60f;

        public static void Main(string[] args)
        {
            // The report address comes from CRAZYBUS_REPORT_URL, with a local fallback when that
            // variable is unset.
            Scene.Build(Environment.GetEnvironmentVariable("CRAZYBUS_REPORT_URL") ?? "http://127.0.0.1:5050/");
            Console.WriteLine("Type a button's name to tap it; drag X Y, release, look, quit.");
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            bool ended = false;
            // As a background thread it does not keep the process alive once Main returns.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                // Input has ended; the loop stops once the lines already queued are handled.
                ended = true;
            }) {IsBackground = true}.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                // All lines queued since the last frame run before the next frame; when Command
                // returns false, as for quit, Main ends and any later lines are dropped.
                while (lines.TryDequeue(out string line))
                {
                    if (!Scene.Command(line))
                    {
                        return;
                    }
                }
                // Lines may arrive between the drain above and ended being set, so the queue gets
                // one more pass.
                if (ended && lines.IsEmpty)
                {
                    return;
                }
                Host.Frame(frameTime);
                // With 5 ms spent since the restart, wait is (int)(16.67 - 5) = 11; an overlong
                // frame gives a negative wait and no sleep.
                int wait = (int) (frameTime * 1000 - clock.ElapsedMilliseconds);
                Thread.Sleep(Math.Max(0, wait));
                clock.Restart();
            }
        }
    }

    /// <summary>
    /// The scene of the game, as the engine would load it, and the player's input.
    /// </summary>
    public static class Scene
    {
        public static InitGame Build(string reportUrl)
        {
            GameObject map = new GameObject("map");
            // map3 gets the same points moved 1.5 along x; map2 gets none.
            points(map, 0);
            GameObject map2 = new GameObject("map2");
            GameObject map3 = new GameObject("map3");
            points(map3, 1.5f);
            GameObject shadow = new GameObject("shadow");
            shadow.AddComponent<ShadowProjector>();
            GameObject shouye = new GameObject("shouye");
            child(shouye, "Camera", "Untagged", 0, 5);
            for (int i = 1; i <= 5; i++)
            {
                // Children 01 to 05 at x = 1 to 5, z = 1, each holding a human with an Animator.
                GameObject human = child(child(shouye, "0" + i, "Untagged", i, 1), "human", "Untagged", 0, 0);
                human.AddComponent<Animator>();
                human.AddComponent<RandomPlayAniOnStart>();
            }
            GameObject cameraParent = new GameObject("CameraParent");
            child(cameraParent, "Main Camera", "MainCamera", 0, 0);

            GameObject root = new GameObject("Game");
            root.AddComponent<HttpNet>().url = reportUrl;
            root.AddComponent<AudioManager>();
            // The InitGame fields are filled only after AddComponent returns.
            InitGame game = root.AddComponent<InitGame>();
            game.map = map;
            game.map2 = map2;
            game.map3 = map3;
            game.shadow = shadow;
            game.shouye = shouye;
            game.cameraParent = cameraParent;
            return game;
        }

        /// <summary>
        /// Six start points round the middle, two police points and six stop points: four for the
        /// first stops, and free ones where an emptied stop makes way for a new one.
        /// </summary>
        private static void points(GameObject map, float shift)
        {
            for (int i = 0; i < 6; i++)
            {
                // Six points 60 degrees apart on a circle of radius 6: i = 1 gives (3 + shift,
                // 5.196).
                double a = i * Math.PI / 3;
                child(map, "Point" + i, "Point", (float) (6 * Math.Cos(a)) + shift, (float) (6 * Math.Sin(a)));
            }
            child(map, "CopPoint", "CopPoint", -10 + shift, -10);
            child(map, "CopPoint2", "CopPoint2", 10 + shift, 10);
            // Four stops at (±4, ±4) and two at z = ±8, each moved by shift along x.
            child(map, "ShopPoint0", "ShopPoint", -4 + shift, 4);
            child(map, "ShopPoint1", "ShopPoint", 4 + shift, 4);
            child(map, "ShopPoint2", "ShopPoint", -4 + shift, -4);
            child(map, "ShopPoint3", "ShopPoint", 4 + shift, -4);
            child(map, "ShopPoint4", "ShopPoint", shift, 8);
            child(map, "ShopPoint5", "ShopPoint", shift, -8);
        }

        private static GameObject child(GameObject parent, string name, string tag, float x, float z)
        {
            GameObject g = new GameObject(name) {tag = tag};
            // The parent is set first so that localPosition is taken relative to it.
            g.transform.parent = parent.transform;
            g.transform.localPosition = new Vector3(x, 0, z);
            return g;
        }

        /// <summary>
        /// One typed line: "drag X Y" holds the pointer there, "release" lets go, "look" prints
        /// the open views and where the cars and stops are, "quit" ends; any other line taps the
        /// button of that name.
        /// </summary>
        public static bool Command(string line)
        {
            // Empty entries are dropped, so extra spaces are ignored and a blank line does
            // nothing.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "quit":
                    return false;
                case "drag":
                    // A missing or non-numeric coordinate throws here, and nothing here catches
                    // it.
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    Input.mouseHeld = true;
                    break;
                case "release":
                    Input.mouseHeld = false;
                    break;
                case "look":
                    look(GRoot.inst, "");
                    foreach (string tag in new[] {"Car", "Enemy", "Shop"})
                    {
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag(tag))
                        {
                            Console.WriteLine(tag + " " + g.name + " at " + g.transform.position);
                        }
                    }
                    break;
                default:
                    // Words after the first are ignored, so a button name cannot contain a space.
                    if (!Click(words[0]))
                    {
                        Console.WriteLine("no button " + words[0] + " on the screen");
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Taps the topmost shown object of that name that takes a tap.
        /// </summary>
        public static bool Click(string name)
        {
            GObject button = find(GRoot.inst, name);
            // Listeners are called directly, with no hit test or pointer position.
            button?.onClick.Call();
            return button != null;
        }

        private static GObject find(GComponent com, string name)
        {
            // Scans from the last added child back; a match inside a child component wins over the
            // child itself.
            for (int i = com.numChildren - 1; i >= 0; i--)
            {
                GObject c = com.GetChildAt(i);
                // A hidden object, or one off its controller's page, hides its whole subtree.
                if (!c.shown)
                {
                    continue;
                }
                GObject found = c is GComponent sub ? find(sub, name) : null;
                if (found != null)
                {
                    return found;
                }
                // A same-named object with no click listener, such as a text field, is passed
                // over.
                if (c.name == name && !c.onClick.isEmpty)
                {
                    return c;
                }
            }
            return null;
        }

        private static void look(GComponent com, string indent)
        {
            for (int i = 0; i < com.numChildren; i++)
            {
                GObject c = com.GetChildAt(i);
                if (c.shown)
                {
                    // Text is appended only where it is non-empty.
                    Console.WriteLine(indent + c.name + (string.IsNullOrEmpty(c.text) ? "" : ": " + c.text));
                    // Lists are not expanded, so their item views are not printed.
                    if (c is GComponent sub && !(c is GList))
                    {
                        look(sub, indent + "  ");
                    }
                }
            }
        }
    }
}
