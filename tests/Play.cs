using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AdNetwork;
using CrazyBus.Start;
using FairyGUI;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrazyBus.Tests
{
    /// <summary>
    /// Launches the game through the start's scene, as a player would, and runs its frames.
    /// </summary>
    public static class Play
    {
        public const float Frame = 0.025f;

        static Play()
        {
            PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "crazybus-test-prefs.txt");
        }

        /// <summary>
        /// A new install: no saved data.
        /// </summary>
        public static void Fresh()
        {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// A launch of the program: a new scene and new singletons; saved data stays.
        /// </summary>
        public static InitGame Launch(string reportUrl = "http://127.0.0.1:9/")
        {
            Host.Reset();
            foreach (Type t in new[] {typeof(UIManager), typeof(EventManager), typeof(UserManager)})
            {
                t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            InitGame.isBeginGame = false;
            InitGame.fightBuff = 0;
            AdSdk.Enabled = true;
            Input.mouseHeld = false;
            InitGame game = Scene.Build(reportUrl);
            Host.Frame(Frame);
            return game;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Frame)
            {
                Host.Frame(Frame);
            }
        }

        /// <summary>
        /// Launches a player past the guide and starts a race through the match screen.
        /// </summary>
        public static InitGame Race(int totalPeople = 0)
        {
            Fresh();
            PlayerPrefs.SetInt("newGuide", 0);
            PlayerPrefs.SetInt("totalGame", 5);
            PlayerPrefs.SetInt("gameCount", 4);
            PlayerPrefs.SetInt("totalPeople", totalPeople);
            InitGame game = Launch();
            Scene.Click("startBtn");
            Run(2.1f);
            return game;
        }

        public static GComponent View(string name)
        {
            return GRoot.inst.GetChild(name)?.asCom;
        }

        public static List<GameObject> Objects(Func<GameObject, bool> which)
        {
            return Host.objects.Where(which).ToList();
        }

        public static GameObject MyCar => Objects(g => g.name == "MyCar").Single();
        public static List<GameObject> Rivals => Objects(g => g.tag == "Enemy");
        public static List<GameObject> Shops => Objects(g => g.tag == "Shop");
        public static List<GameObject> Cops => Objects(g => g.GetComponent<CarAI>() != null && g.GetComponent<CarAI>().isCop);
        public static FightUI Fight => UIManager.GetInstance().getFight();

        public static PeopleNum People(GameObject car)
        {
            return car.GetComponent<PeopleNum>();
        }

        /// <summary>
        /// Holds the pointer so that the player's car heads along (x, z).
        /// </summary>
        public static void Steer(float x, float z)
        {
            Vector3 d = new Vector3(x, 0, z).normalized * 100;
            Scene.Command("drag " + (Screen.width / 2f + d.x) + " " + (Screen.height / 2f + d.z));
        }

        /// <summary>
        /// Parks the cars away from the stops, with the rivals' driving held, and waits for the
        /// stops; gives the first stop.
        /// </summary>
        public static GameObject Stops()
        {
            Race();
            foreach (GameObject rival in Rivals)
            {
                rival.GetComponent<CarAI>().enabled = false;
                rival.GetComponent<Rigidbody>().velocity = Vector3.zero;
                rival.transform.position = new Vector3(0, 0, 30);
            }
            MyCar.transform.position = new Vector3(0, 0, -30);
            Run(3);
            return Shops[0];
        }
    }
}
