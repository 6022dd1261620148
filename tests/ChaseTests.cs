/*
 * Tests collisions and the police chase in a race prepared by Play.Stops, which parks the player's
 * car and the rivals away from the stops with the rivals' CarAI off. Each test edits positions,
 * velocities and PeopleNum counts directly, advances time with Play.Run in 0.025-second frames,
 * then checks kinematic flags, people counts, FightUI children and spawn points.
 */
using System.Linq;
using CrazyBus.Start;
using FairyGUI;
using Game.CrazyBus.Scripts;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class ChaseTests
    {
        /// <summary>
        /// Single throws unless exactly one Enemy-tagged car has the id, so a missing or repeated
        /// id fails here.
        /// </summary>
        private static GameObject Rival(int id)
        {
            return Play.Rivals.Single(r => Play.People(r).id == id);
        }

        [Fact]
        public void AHeadOnHitKnocksOutTheLighterCar()
        {
            // The rival, holding 7 people, sits one unit straight ahead (z -19 against -20, same
            // x), so steering along +z for about four frames drives head-on into it.
            Play.Stops();
            GameObject rival = Rival(2);
            Play.People(rival).num = 7;
            Play.MyCar.transform.position = new Vector3(-6, 0, -20);
            rival.transform.position = new Vector3(-6, 0, -19);
            // Counted before the crash to show that it adds exactly one stop.
            int stops = Play.Shops.Count;
            Play.Steer(0, 1);
            Play.Run(0.1f);
            Scene.Command("release");

            // Expected: the rival turns kinematic while the player's car stays dynamic, the rival
            // falls from 7 to 2 people, and the new stop appears at x -3.9 beside the rival's x
            // -6, at its starting z of -19.
            Assert.True(rival.GetComponent<Rigidbody>().isKinematic);
            Assert.False(Play.MyCar.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(2, Play.People(rival).num);
            GameObject left = Play.Shops.Last();
            Assert.Equal(stops + 1, Play.Shops.Count);
            Assert.Equal(new Vector3(-3.9f, 0, -19), left.transform.position);
            Assert.Contains(Play.People(left).objArrow, Play.View("FightUI").children);

            // Two seconds later the rival is dynamic again, on a Point-tagged position, with its
            // Small/chebao child shown.
            Play.Run(2);
            Assert.False(rival.GetComponent<Rigidbody>().isKinematic);
            Assert.Contains(rival.transform.position, GameObject.FindGameObjectsWithTag("Point").Select(p => p.transform.position));
            Assert.True(rival.transform.Find("Small/chebao").gameObject.activeSelf);

            // Cars of equal mass only bump.
            GameObject other = Rival(3);
            // Rival 3 starts one unit behind on z, unrotated, moving along +z into the rival.
            other.transform.position = rival.transform.position + new Vector3(0, 0, -1);
            other.transform.eulerAngles = Vector3.zero;
            other.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
            Play.Run(0.1f);
            Assert.False(rival.GetComponent<Rigidbody>().isKinematic || other.GetComponent<Rigidbody>().isKinematic);

            // Sinking the rival to y -10 checks that a car below the map is back on a Point
            // position within one frame.
            rival.transform.position = new Vector3(0, -10, 0);
            Play.Run(Play.Frame);
            Assert.Contains(rival.transform.position, GameObject.FindGameObjectsWithTag("Point").Select(p => p.transform.position));
        }

        [Fact]
        public void TheLastMinuteMarksTheLeader()
        {
            Play.Stops();
            GameObject rival = Rival(4);
            // A 5-5 tie at count 60: after one frame the warning shows, the rival rather than the
            // player is the target, every cop turns dynamic with CarAI on, and the panel names the
            // rival with c1 at 0.
            Play.People(rival).num = 5;
            Play.People(Play.MyCar).num = 5;
            Play.Fight.count = 60;
            Play.Run(Play.Frame);
            GComponent fight = Play.View("FightUI");
            Assert.True(fight.GetChild("warning").visible);
            Assert.True(rival.GetComponent<CarController>().isCopTarget);
            Assert.False(Play.MyCar.GetComponent<CarController>().isCopTarget);
            Assert.All(Play.Cops, c => Assert.False(c.GetComponent<Rigidbody>().isKinematic));
            Assert.All(Play.Cops, c => Assert.True(c.GetComponent<CarAI>().enabled));
            GComponent panel = fight.GetChild("copPanel").asCom;
            Assert.True(panel.visible);
            Assert.Equal(0, panel.GetController("c1").selectedIndex);
            Assert.Equal(Play.People(rival).nameStr, panel.GetChild("name").text);
            Assert.True(AudioManager.instance.gameObject.components.OfType<AudioSource>().Last().isPlaying);

            // At 6 people and count 58 the player takes the lead, so the warning hides and the
            // target and c1 switch to the player.
            Play.People(Play.MyCar).num = 6;
            Play.Fight.count = 58;
            Play.Run(Play.Frame);
            Assert.False(fight.GetChild("warning").visible);
            Assert.True(Play.MyCar.GetComponent<CarController>().isCopTarget);
            Assert.False(rival.GetComponent<CarController>().isCopTarget);
            Assert.Equal(1, panel.GetController("c1").selectedIndex);
        }

        [Fact]
        public void ThePoliceCatchTheLeaderAndWaitFiveSeconds()
        {
            Play.Stops();
            // With 9 people the player leads alone and becomes the target; the first cop is then
            // put 0.7 units ahead on z to force a catch.
            Play.People(Play.MyCar).num = 9;
            Play.Fight.count = 60;
            Play.Run(Play.Frame);
            GameObject cop = Play.Cops[0];
            cop.transform.position = Play.MyCar.transform.position + new Vector3(0, 0, 0.7f);
            Play.Run(Play.Frame);

            // A catch freezes the player's car, takes 5 of its 9 people, puts every cop on
            // cooldown and returns cop 0 and cop 1 to CopPoint and CopPoint2.
            Assert.True(InitGame.hasCopCatch);
            Assert.True(Play.View("FightUI").GetChild("catch").visible);
            Assert.True(Play.MyCar.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(4, Play.People(Play.MyCar).num);
            Assert.All(Play.Cops, c => Assert.True(c.GetComponent<CarController>().isCd));
            Assert.Equal(GameObject.FindWithTag("CopPoint").transform.position, Play.Cops[0].transform.position);
            Assert.Equal(GameObject.FindWithTag("CopPoint2").transform.position, Play.Cops[1].transform.position);
            // The cop panel hides only on the frame after the catch.
            Play.Run(Play.Frame);
            Assert.False(Play.View("FightUI").GetChild("copPanel").visible);

            // After five seconds the cooldown ends and the panel shows again.
            Play.Run(5);
            Assert.All(Play.Cops, c => Assert.False(c.GetComponent<CarController>().isCd));
            Assert.True(Play.View("FightUI").GetChild("copPanel").visible);
        }
    }
}
