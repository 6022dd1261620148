using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Race screen: the count falls once a second and "GameOver" goes out at 0; an arrow for each
    /// stop with its passengers; the ranking; the last-minute warning, police panel and catch
    /// message.
    /// </summary>
    public class FightUI : BaseSprite
    {
        /// <summary>
        /// Seconds in a round.
        /// </summary>
        private const int roundTime = 180;
        private const float catchTime = 2;
        public int count = roundTime;

        public FightUI()
        {
            createUIAsync("UI_CrazyBus", "FightUI", uiComplete);
        }

        void uiComplete(object _data)
        {
            mainView.GetChild("time").text = count.ToString();
            Timers.inst.Add(1, 0, countDown);
        }

        void countDown(object _data)
        {
            count--;
            mainView.GetChild("time").text = count.ToString();
            if (count == 0)
            {
                Timers.inst.Remove(countDown);
                EventManager.GetInstance.DispatchEvent("GameOver");
            }
        }

        public void showFightWarning()
        {
            mainView.GetChild("warning").visible = true;
        }

        public void hideFightWarning()
        {
            mainView.GetChild("warning").visible = false;
        }

        public void showCatch(GameObject obj)
        {
            GObject message = mainView.GetChild("catch");
            message.text = obj.GetComponent<PeopleNum>().nameStr + " 被警察抓住了！";
            message.visible = true;
            Timers.inst.Add(catchTime, 1, hideCatch);
        }

        void hideCatch(object _data)
        {
            mainView.GetChild("catch").visible = false;
        }

        /// <summary>
        /// Names the leader that the police chase; page 1 when it is the player. The siren plays.
        /// </summary>
        public void showCopUI(string value, GameObject obj, bool isMy)
        {
            GComponent panel = mainView.GetChild("copPanel").asCom;
            panel.visible = true;
            panel.GetController("c1").selectedIndex = isMy ? 1 : 0;
            panel.GetChild("name").text = value;
            AudioManager.instance.playCop();
        }

        public void hideCopUI()
        {
            mainView.GetChild("copPanel").visible = false;
        }

        public void addShops()
        {
            foreach (GameObject shop in GameObject.FindGameObjectsWithTag("Shop"))
            {
                addShop(shop);
            }
        }

        /// <summary>
        /// Gives the stop its arrow; a stop has one arrow at most.
        /// </summary>
        public void addShop(GameObject shop)
        {
            GObject arrow = UIPackage.CreateObject("UI_CrazyBus", "Arrow");
            mainView.AddChild(arrow);
            shop.GetComponent<PeopleNum>().objArrow?.RemoveSelf();
            shop.GetComponent<PeopleNum>().objArrow = arrow;
            addShopValue(shop, -1);
        }

        /// <summary>
        /// A stop left by a knocked-out car.
        /// </summary>
        public void addShop50(GameObject shop)
        {
            addShop(shop);
        }

        public void addShopValue(GameObject shop, int value)
        {
            PeopleNum people = shop.GetComponent<PeopleNum>();
            people.objArrow.asCom.GetChild("num").text = ((int) people.num).ToString();
        }

        public void showFightRank(List<GameObject> list, GameObject myCar)
        {
            showRank(list, myCar);
        }

        /// <summary>
        /// The passengers-incoming effect; a new one replaces the last.
        /// </summary>
        public void showPeopleAni()
        {
            GGraph graph = mainView.GetChild("peopleAni").asGraph;
            graph.displayObject.Dispose();
            graph.SetNativeObject(new GoWrapper(ResLoadManager.getRes("Prefab/chengkelaixi")));
        }

        public override void dispose()
        {
            Timers.inst.Remove(countDown);
            Timers.inst.Remove(hideCatch);
            base.dispose();
        }
    }
}
