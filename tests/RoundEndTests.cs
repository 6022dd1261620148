/*
 * Tests the end of a round and the two ways out of the results. EndRound starts a race with
 * Play.Stops, sets the player's people and a count of 1, and runs 1.1 seconds, by which time
 * FightUI is gone and the results are showing.
 */
using System;
using System.IO;
using System.Linq;
using CrazyBus.Start;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class RoundEndTests
    {
        private static void EndRound(int people)
        {
            Play.Stops();
            Play.People(Play.MyCar).num = people;
            Play.Fight.count = 1;
            Play.Run(1.1f);
        }

        [Fact]
        public void TheRoundEndsWithResultsAndIsRecorded()
        {
            EndRound(12);
            // With 12 people the player tops six rows and earns 120 coins on a fresh profile;
            // totalGame and gameCount rise by one from the 5 and 4 that Race saved, and today's
            // total and totalPeople become 12.
            Assert.Null(Play.View("FightUI"));
            Assert.False(InitGame.isBeginGame);
            var result = Play.View("ResultUI");
            for (int i = 0; i < 6; i++)
            {
                Assert.StartsWith(i + 1 + " ", result.GetChild("rank" + i).text);
            }
            Assert.Equal("1 " + UserManager.GetInstance().getName() + " 12 ←", result.GetChild("rank0").text);
            Assert.Equal("120", result.GetChild("reward").text);
            Assert.Equal(6, PlayerPrefs.GetInt("totalGame"));
            Assert.Equal(5, PlayerPrefs.GetInt("gameCount"));
            Assert.Equal(12, UserManager.GetInstance().totalPeople);
            Assert.Equal(DateTime.Now.Day + "|12", PlayerPrefs.GetString("totalPeopleToday"));
            Assert.Equal(120, PlayerPrefs.GetInt("coin"));

            // After the round, re-enabled rival driving and steering move nothing: every car and
            // cop keeps zero velocity.
            Play.Rivals[0].GetComponent<CarAI>().enabled = true;
            Play.Steer(1, 0);
            Play.Run(0.1f);
            Assert.All(Play.Rivals.Append(Play.MyCar).Concat(Play.Cops), car => Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity));
        }

        [Fact]
        public void ReplayStartsACleanRound()
        {
            EndRound(3);
            InitGame game = Play.Objects(g => g.name == "Game").Single().GetComponent<InitGame>();
            // Cop audio is started so the test can show that replay stops it.
            AudioManager.instance.playCop();
            // Every car, cop and stop of the old round must be destroyed one frame after replay;
            // 2.2 seconds later a new set is in place.
            GameObject[] old = Play.Rivals.Append(Play.MyCar).Concat(Play.Cops).Concat(Play.Shops).ToArray();
            Scene.Click("replayBtn");
            Play.Run(Play.Frame);
            Assert.All(old, o => Assert.True(o == null));
            Assert.Null(Play.View("ResultUI"));
            Assert.False(AudioManager.instance.gameObject.components.OfType<AudioSource>().Last().isPlaying);

            Play.Run(2.2f);
            // allCar is private, so it is read by reflection; it must hold six live cars.
            var ranked = (System.Collections.Generic.List<GameObject>) typeof(InitGame)
                .GetField("allCar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game);
            Assert.Equal(6, ranked.Count);
            Assert.All(ranked, car => Assert.True(car != null));
            Assert.Equal(5, Play.Rivals.Count);
            Assert.Equal(2, Play.Cops.Count);
            Assert.NotNull(Play.View("FightUI"));
        }

        [Fact]
        public void HomeBringsBackTheHomeScreen()
        {
            // Console output is captured across the return home and restored before the
            // assertions, so the log can be searched for exception text.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            EndRound(3);
            InitGame game = Play.Objects(g => g.name == "Game").Single().GetComponent<InitGame>();
            Scene.Click("homeBtn");
            Play.Run(1.1f);
            Console.SetOut(console);
            Assert.DoesNotContain("Exception", log.ToString());
            Assert.Empty(Play.Rivals);
            Assert.NotNull(Play.View("LoginUI"));
            Assert.True(game.shouye.activeSelf);
            Assert.False(game.map.activeSelf || game.map3.activeSelf);
            Assert.Equal(game.shouye.transform.Find("Camera").gameObject, game.shadow.GetComponent<ShadowProjector>().cameraObject);
            // The home screen's login car, with no suffix on its name, has fired its animator
            // trigger.
            GameObject car = Play.Objects(g => g.name == "Car5Login").Single();
            Assert.Equal("New Trigger", car.GetComponent<Animator>().trigger);
        }
    }
}
