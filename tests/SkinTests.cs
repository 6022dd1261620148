/*
 * Tests the skin screen: a looping carousel of 13 skins whose centred item sets the title and the
 * c1 state of the buttons, and the ways to buy, select or borrow a skin. Centre scrolls the list,
 * CentreCar reaches the 3D car behind the centre item, and the acquire event reports each change
 * of car.
 */
using System.Collections.Generic;
using AdNetwork;
using CrazyBus.Start;
using FairyGUI;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class SkinTests
    {
        private static GComponent Skin => Play.View("SkinUI");
        private static GComponent Buttons => Skin.GetChild("btn").asCom;

        /// <summary>
        /// Scrolls the carousel so that the skin is in the centre; gives c1 and the title.
        /// </summary>
        private static (int, string) Centre(int skin)
        {
            // Scrolling the item before the skin to the front leaves the skin in the middle of
            // three; (skin + 12) % 13 wraps, so skin 0 scrolls to item 12 and skin 5 to item 4.
            Skin.GetChild("List").asList.ScrollToView((skin + 12) % 13);
            return (Buttons.GetController("c1").selectedIndex, Skin.GetChild("title").text);
        }

        private static GameObject CentreCar => ((GoWrapper) Skin.GetChild("List").asList.GetChildAt(1).asCom.GetChild("graph").displayObject).wrapTarget;

        [Fact]
        public void BrowsingShowsEachSkinsState()
        {
            Play.Fresh();
            PlayerPrefs.SetString("skin2", "2,999");
            Play.Launch();
            Scene.Click("skinBtn");
            GList list = Skin.GetChild("List").asList;
            // Three items show, the middle one scaled to 1.24, and the centred car spins; on a
            // fresh profile skin 0 shows c1 4.
            Assert.Equal(3, list.numChildren);
            Assert.Equal(1.24f, list.GetChildAt(1).scaleX, 3);
            Assert.Equal(1f, list.GetChildAt(0).scaleX);
            Assert.True(CentreCar.GetComponent<AutoRotate>().rotate);
            Assert.Equal((4, "公交车"), Centre(0));

            // Skin 1 shows c1 0 with a price of 800 on n10, and its car's material red differs
            // from that of the Scar01_blue asset.
            Assert.Equal((0, "一道绿光"), Centre(1));
            Assert.Equal("800", Buttons.GetChild("n10").asCom.GetChild("n4").text);
            Assert.Null(CentreCar.GetComponent<AutoRotate>());
            Assert.Equal(41 / 255f, CentreCar.transform.Find("scar/scar").GetComponent<MeshRenderer>().material.color.r, 3);
            Assert.Equal(168 / 255f, Resources.Load<Material>("Material/blue/Scar01_blue").color.r, 3);
            // Skin 2, saved as "2,999" before launch, shows c1 1.
            Assert.Equal((1, "小巴士"), Centre(2));
            Assert.Equal((3, "达到\"逐渐熟练\"段位"), Centre(7));
            Assert.Equal((3, "第3天签到获得"), Centre(10));
            Assert.Equal((0, "巨无霸-改"), Centre(11));
            Assert.Equal((3, "第7天签到获得"), Centre(12));

            // A swipe to the left brings the next car to the centre and spins it.
            Scene.Command("drag 400 700");
            Play.Run(0.05f);
            Scene.Command("drag 200 700");
            Play.Run(0.05f);
            Scene.Command("release");
            Play.Run(0.05f);
            // The swipe after skin 12 wraps round to skin 0, whose title shows.
            Assert.Equal("公交车", Skin.GetChild("title").text);
            Assert.True(CentreCar.GetComponent<AutoRotate>().rotate);

            Scene.Click("closeBtn");
            Assert.Null(Skin);
            // A totalPeople of 2000 changes skin 7 to c1 0, and with ads off skins 1 and 10 change
            // to c1 2 and 4.
            PlayerPrefs.SetInt("totalPeople", 2000);
            Scene.Click("skinBtn");
            Assert.Equal((0, "装甲车-暴雪"), Centre(7));
            Scene.Click("closeBtn");
            AdSdk.Enabled = false;
            Scene.Click("skinBtn");
            Assert.Equal((2, "一道绿光"), Centre(1));
            Assert.Equal((4, "第3天签到获得"), Centre(10));
        }

        [Fact]
        public void CoinsUnlockASkin()
        {
            Play.Fresh();
            PlayerPrefs.SetInt("coin", 1000);
            Play.Launch();
            List<int> acquired = null;
            EventManager.GetInstance.AddEventListener("acquire", data => acquired = (List<int>) data);
            Scene.Click("skinBtn");
            Centre(1);
            // Buying skin 1 with 1000 coins leaves 200, matching the 800 price, records it as
            // "1,999", selects it, closes the screen and reports acquire as [1, 0].
            Assert.True(Scene.Click("n10"));
            Assert.Equal("1,999", UserManager.GetInstance().skins[1]);
            Assert.Equal(200, PlayerPrefs.GetInt("coin"));
            Assert.Equal("200", Play.View("LoginUI").GetChild("coin").text);
            Assert.Equal(1, PlayerPrefs.GetInt("currentSkin"));
            Assert.Null(Skin);
            Assert.Equal(new List<int> {1, 0}, acquired);
            Play.Run(0.05f);
            GameObject car = Play.Objects(g => g.name.StartsWith("Car5Login")).Find(g => g.GetComponent<Animator>() != null);
            Assert.Equal("Zcar01_blue", car.transform.Find("Dummy004/Dummy002/zcar002").GetComponent<SkinnedMeshRenderer>().material.name);

            acquired = null;
            Scene.Click("skinBtn");
            Centre(2);
            // With 200 coins, n10 on skin 2 records "2,0", leaves the coins, plays transition t0
            // and reports nothing.
            Assert.True(Scene.Click("n10"));
            Assert.Equal("2,0", UserManager.GetInstance().skins[2]);
            Assert.Equal(200, PlayerPrefs.GetInt("coin"));
            Assert.True(Skin.GetTransition("t0").playing);
            Assert.Null(acquired);

            // An owned car is chosen with n9.
            Centre(0);
            // n9 selects the owned skin 0 and closes the screen.
            Assert.True(Scene.Click("n9"));
            Assert.Equal(0, PlayerPrefs.GetInt("currentSkin"));
            Assert.Null(Skin);
        }

        [Fact]
        public void AWatchedVideoLendsASkinForThisRun()
        {
            Play.Fresh();
            Play.Launch();
            List<int> acquired = null;
            EventManager.GetInstance.AddEventListener("acquire", data => acquired = (List<int>) data);
            Scene.Click("skinBtn");
            Centre(3);
            // n13 on skin 3 lends it: the in-memory currentSkin becomes 3 while the saved
            // currentSkin stays 0, and acquire reports [3, 1].
            Assert.True(Scene.Click("n13"));
            Assert.Equal(0, PlayerPrefs.GetInt("currentTry"));
            Assert.Equal(3, UserManager.GetInstance().currentSkin);
            Assert.Equal(0, PlayerPrefs.GetInt("currentSkin"));
            Assert.Null(Skin);
            Assert.Equal(new List<int> {3, 1}, acquired);

            acquired = null;
            AdSdk.Enabled = false;
            Scene.Click("skinBtn");
            Centre(4);
            // With ads off the n13 click returns false, and opening the skin ad directly still
            // lends nothing.
            Assert.False(Scene.Click("n13"));
            ADManager.Instance.OpenAd("skin");
            Assert.Null(acquired);
            Assert.Equal(3, UserManager.GetInstance().currentSkin);
        }
    }
}
