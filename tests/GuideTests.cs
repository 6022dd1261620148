/*
 * Follows a first launch through the guide: with no saved data, start opens GuideUI on the race
 * map with one car and one stop, and driving the car onto the stop finishes the guide, saves
 * newGuide as 0 and shows the guide result.
 */
using System.Linq;
using CrazyBus.Start;
using Game.CrazyBus.Scripts;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class GuideTests
    {
        [Fact]
        public void TheGuideLeadsANewPlayerToAStop()
        {
            Play.Fresh();
            InitGame game = Play.Launch();
            Scene.Click("startBtn");
            Play.Run(Play.Frame);
            Assert.NotNull(Play.View("GuideUI"));
            Assert.Null(Play.View("LoginUI"));
            Assert.True(game.map.activeSelf);
            Assert.False(game.shouye.activeSelf);
            Assert.Equal("MainCamera", game.shadow.GetComponent<ShadowProjector>().cameraObject.tag);
            GameObject car = Play.Objects(g => g.tag == "Car").Single();
            GameObject stop = Play.Shops.Single();

            // Steering away from the stop for one second leaves the camera still; the guide closes
            // and the camera starts following only within two more seconds.
            Vector3 camera = game.cameraParent.transform.position;
            Vector3 away = car.transform.position - stop.transform.position;
            Play.Steer(away.x, away.z);
            Play.Run(1);
            Assert.Equal(camera, game.cameraParent.transform.position);
            Play.Run(2);
            Assert.Null(Play.View("GuideUI"));
            Assert.NotEqual(camera, game.cameraParent.transform.position);

            // Re-aims at the stop every frame for at most 600 frames (15 seconds); a destroyed
            // stop compares equal to null, which ends the loop early.
            for (int i = 0; i < 600 && stop != null; i++)
            {
                Vector3 way = stop.transform.position - car.transform.position;
                Play.Steer(way.x, way.z);
                Play.Run(Play.Frame);
            }
            Assert.Equal(0, PlayerPrefs.GetInt("newGuide"));
            Assert.True(car == null && stop == null);
            Assert.NotNull(Play.View("GuideResultUI"));

            Scene.Command("release");
            Scene.Click("replayBtn");
            // Replay from the guide result opens the FightGift view within 0.2 seconds.
            Play.Run(0.2f);
            Assert.NotNull(Play.View("FightGift"));
        }
    }
}
