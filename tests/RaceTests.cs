/*
 * Tests the race: stops appearing and being emptied, pickups, ranking, the rivals' driving and the
 * camera. Most tests start from Play.Stops; Park and Empty put a car straight onto a stop and run
 * frames, so pickups happen without driving. The counts assume each stop starts with 10 people.
 */
using System.Linq;
using CrazyBus.Start;
using FairyGUI;
using Game.CrazyBus.Scripts;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class RaceTests
    {
        private static void Park(GameObject car, GameObject stop)
        {
            car.transform.position = stop.transform.position;
            Play.Run(Play.Frame);
        }

        [Fact]
        public void StopsAppearAndCarsPickUp()
        {
            GameObject stop = Play.Stops();
            Assert.Equal(4, Play.Shops.Count);
            Assert.Equal(4, Play.Shops.Select(s => s.transform.position.ToString()).Distinct().Count());
            Assert.All(Play.Shops, s => Assert.Contains(Play.People(s).objArrow, Play.View("FightUI").children));

            Park(Play.MyCar, stop);
            Play.Run(0.1f);
            // After about four more frames the car holds exactly what the stop lost from 10, and
            // the arrow label shows the stop's count as an integer.
            float taken = 10 - Play.People(stop).num;
            Assert.True(taken >= 1);
            Assert.Equal(taken, Play.People(Play.MyCar).num);
            Assert.Equal(((int) Play.People(stop).num).ToString(), Play.People(stop).objArrow.asCom.GetChild("num").text);
            Assert.NotEmpty(Play.People(Play.MyCar).headBar.GetChild("bubble").text);

            // With fightBuff 2, the people gained over the next frames are 1.15 times what the
            // stop lost, to three decimals.
            InitGame.fightBuff = 2;
            float before = Play.People(stop).num, mine = Play.People(Play.MyCar).num;
            Play.Run(0.1f);
            Assert.Equal((before - Play.People(stop).num) * 1.15f, Play.People(Play.MyCar).num - mine, 3);

            GameObject rival = Play.Rivals[0];
            Park(rival, Play.Shops[1]);
            Play.Run(0.1f);
            Assert.Equal(10 - Play.People(Play.Shops[1]).num, Play.People(rival).num);
        }

        /// <summary>
        /// The player's car takes a stop's last passenger, then drives off.
        /// </summary>
        private static void Empty(GameObject stop)
        {
            // With one person left the stop is taken within a few frames; the loop ends once the
            // destroyed stop compares equal to null, or after 20 frames, and the car then moves
            // off to (0,0,40).
            Play.People(stop).num = 1;
            Play.MyCar.transform.position = stop.transform.position;
            for (int i = 0; i < 20 && stop != null; i++)
            {
                Play.Run(Play.Frame);
            }
            Play.MyCar.transform.position = new Vector3(0, 0, 40);
            Play.Run(Play.Frame);
        }

        [Fact]
        public void AnEmptiedStopMakesWayForANewOne()
        {
            GameObject stop = Play.Stops();
            GObject arrow = Play.People(stop).objArrow;
            Vector3 emptied = stop.transform.position;
            Empty(stop);
            // The emptied stop is destroyed and replaced elsewhere, its arrow leaves FightUI, and
            // four stops keep four Arrow children.
            Assert.True(stop == null);
            Assert.DoesNotContain(emptied, Play.Shops.Select(s => s.transform.position));
            Assert.DoesNotContain(arrow, Play.View("FightUI").children);
            Assert.Equal(4, Play.Shops.Count);
            Assert.Equal(4, Play.View("FightUI").children.Count(c => c.name == "Arrow"));

            // Refills depend on count: emptying at 55 leaves 3 stops, at 70 leaves 2, and later
            // empties at 70 and at 120 keep 2.
            Play.Fight.count = 55;
            Empty(Play.Shops[0]);
            Assert.Equal(3, Play.Shops.Count);
            Play.Fight.count = 70;
            Empty(Play.Shops[0]);
            Assert.Equal(2, Play.Shops.Count);
            Empty(Play.Shops[0]);
            Assert.Equal(2, Play.Shops.Count);
            Play.Fight.count = 120;
            Empty(Play.Shops[0]);
            Assert.Equal(2, Play.Shops.Count);

            // Each RefreshPeople event adds a stop at the given position; three rounds of event
            // plus an emptied last stop take 2 stops to 5, and two more empties bring 5 to 4.
            for (int i = 0; i < 3; i++)
            {
                EventManager.GetInstance.DispatchEvent("RefreshPeople", new Vector3(20 + 5 * i, 0, 0));
                Empty(Play.Shops.Last());
            }
            Assert.Equal(5, Play.Shops.Count);
            Empty(Play.Shops[0]);
            Empty(Play.Shops[0]);
            Assert.Equal(4, Play.Shops.Count);
        }

        [Fact]
        public void RankingBreaksTiesToTheHigherId()
        {
            Play.Stops();
            GameObject rival = Play.Rivals.Single(r => Play.People(r).id == 3);
            Play.People(rival).num = 5;
            Play.People(Play.MyCar).num = 5;
            Play.Rivals.Single(r => Play.People(r).id == 4).GetComponent<PeopleNum>().num = 2;
            Play.Run(0.1f);
            GComponent fight = Play.View("FightUI");
            // At the 5-5 tie rival 3 ranks first and the player second, with only the player's row
            // ending in an arrow.
            Assert.Equal("1 " + Play.People(rival).nameStr + " 5", fight.GetChild("rank0").text);
            Assert.Equal("2 " + Play.People(Play.MyCar).nameStr + " 5 ←", fight.GetChild("rank1").text);
            Assert.StartsWith("3 " + Play.People(Play.Rivals.Single(r => Play.People(r).id == 4)).nameStr, fight.GetChild("rank2").text);
        }

        [Fact]
        public void RivalsHeadForStopsByHard()
        {
            Play.Stops();
            GameObject hard0 = Play.Rivals[0], hard2 = Play.Rivals[4];
            Play.People(hard2).Hard = 2;
            // hard2 goes two units along +x from the lowest-z stop and hard0 from the next, each
            // with CarAI turned back on.
            GameObject[] stops = Play.Shops.OrderBy(stop => stop.transform.position.z).ToArray();
            GameObject[] rivals = {hard2, hard0};
            for (int i = 0; i < 2; i++)
            {
                rivals[i].transform.position = stops[i].transform.position + new Vector3(2, 0, 0);
                rivals[i].GetComponent<CarAI>().enabled = true;
            }
            Play.Run(Play.Frame);
            // After one frame hard2 heads along -x straight at its stop; after three seconds both
            // rivals hold people.
            Assert.Equal(new Vector3(-1, 0, 0), hard2.GetComponent<Rigidbody>().velocity.normalized);
            Play.Run(3);
            Assert.All(rivals, r => Assert.True(Play.People(r).num > 0));
        }

        [Fact]
        public void TheCarFollowsThePointerAndTheCameraFollowsTheCar()
        {
            InitGame game = Play.Race();
            Vector3 car = Play.MyCar.transform.position, camera = game.cameraParent.transform.position;
            // Half a second along +x moves the car over one unit in x with z unchanged; after
            // release it stops and the camera has moved by exactly the car's displacement.
            Play.Steer(1, 0);
            Play.Run(0.5f);
            Assert.True(Play.MyCar.transform.position.x - car.x > 1);
            Assert.Equal(car.z, Play.MyCar.transform.position.z, 3);
            Scene.Command("release");
            Play.Run(0.1f);
            Assert.Equal(Vector3.zero, Play.MyCar.GetComponent<Rigidbody>().velocity);
            Vector3 moved = Play.MyCar.transform.position - car;
            Assert.Equal(camera + moved, game.cameraParent.transform.position);

            Play.Run(3);
            // At count 137 the peopleAni child shows a GoWrapper after one frame.
            Play.Fight.count = 137;
            Play.Run(Play.Frame);
            Assert.IsType<GoWrapper>(Play.View("FightUI").GetChild("peopleAni").displayObject);
        }
    }
}
