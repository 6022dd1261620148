using System;
using System.Linq;
using AdNetwork;
using CrazyBus.Start;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class BeginTests
    {
        private static string Begin(int newGuide, int totalGame, int gameCount, bool ads = true)
        {
            Play.Fresh();
            PlayerPrefs.SetInt("newGuide", newGuide);
            PlayerPrefs.SetInt("totalGame", totalGame);
            PlayerPrefs.SetInt("gameCount", gameCount);
            Play.Launch();
            AdSdk.Enabled = ads;
            Scene.Click("startBtn");
            return new[] {"GuideUI", "FightGift", "MatchUI"}.Single(name => Play.View(name) != null);
        }

        [Fact]
        public void BeginGoesToGuideGiftOrMatch()
        {
            Assert.Equal("GuideUI", Begin(1, 0, 0));
            Assert.Equal("FightGift", Begin(0, 1, 1));
            Assert.Equal("FightGift", Begin(0, 2, 3));
            Assert.Equal("MatchUI", Begin(0, 2, 4));
            Assert.Equal("MatchUI", Begin(0, 2, 3, false));

            Assert.Equal("FightGift", Begin(0, 1, 1));
            Scene.Click("gift3");
            Assert.Equal(3, InitGame.fightBuff);
            Assert.Null(Play.View("FightGift"));
            Assert.NotNull(Play.View("MatchUI"));
            Begin(0, 1, 1);
            Scene.Click("skipBtn");
            Assert.Equal(0, InitGame.fightBuff);
            Assert.NotNull(Play.View("MatchUI"));

            InitGame.IsReplay = true;
            Play.Launch();
            Assert.False(InitGame.IsReplay);
            Assert.NotNull(Play.View("FightGift"));
        }

        [Fact]
        public void MatchSetsUpTheRace()
        {
            InitGame game = Play.Race();
            Assert.Null(Play.View("MatchUI"));
            Assert.NotEqual(game.map.activeSelf, game.map3.activeSelf);
            Assert.False(game.shouye.activeSelf);
            Assert.Equal("MainCamera", game.shadow.GetComponent<ShadowProjector>().cameraObject.tag);

            GameObject me = Play.MyCar;
            Assert.Equal(1f, me.transform.Find("HeadCollider").GetComponent<HitScript>().mass);
            Assert.Equal(1, Play.People(me).id);
            Assert.Equal(UserManager.GetInstance().getName(), Play.People(me).nameStr);
            Assert.True(me.GetComponent<CarController>().isMyCar);
            Assert.NotNull(me.GetComponent<SkinController>());
            Assert.Equal(me.transform.position + new Vector3(-0.525f, 3.74f, 3.295f), game.cameraParent.transform.position);

            Assert.Equal(new[] {2, 3, 4, 5, 6}, Play.Rivals.Select(r => Play.People(r).id).OrderBy(i => i));
            Assert.All(Play.Rivals, r => Assert.True(r.GetComponent<CarAI>().enabled));
            Assert.Equal(new[] {0, 0, 1, 1, 1}, Play.Rivals.Select(r => Play.People(r).Hard));
            Assert.Equal(6, Play.Rivals.Append(me).Select(c => c.transform.position.ToString()).Distinct().Count());

            Assert.Equal(2, Play.Cops.Count);
            Assert.All(Play.Cops, c => Assert.True(c.GetComponent<Rigidbody>().isKinematic));
            Assert.Equal(GameObject.FindWithTag("CopPoint").transform.position, Play.Cops[0].transform.position);
            Assert.Equal(GameObject.FindWithTag("CopPoint2").transform.position, Play.Cops[1].transform.position);

            Assert.Equal("180", Play.View("FightUI").GetChild("time").text);
            Assert.EndsWith("←", Play.View("FightUI").GetChild("rank5").text);
            Assert.Contains(AudioManager.instance.GetComponent<AudioSource>().clip.name, new[] {"bgm2", "bgm3"});

            Play.Race(2000);
            Assert.Equal(new[] {1, 1, 2, 2, 2}, Play.Rivals.Select(r => Play.People(r).Hard));
            Play.Race(10000);
            Assert.Equal(new[] {1, 1, 2, 2, 3}, Play.Rivals.Select(r => Play.People(r).Hard));
        }
    }
}
