/*
 * Builds the round's result screen: the view is requested asynchronously with uiComplete as its
 * callback. Once the view is ready, uiComplete draws the ranking and sets the coin reward from the
 * player's car's passengers. It shows that reward, records passengers and coins through
 * UserManager.addGame, and makes the replay and home buttons dispatch onReplay and onBackHome.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Round results: the ranking, the player's reward, and the round recorded in UserManager.
    /// </summary>
    public class ResultUI : BaseSprite
    {
        private const int coinPerPeople = 10;
        private readonly List<GameObject> allCar;
        private readonly GameObject myCar;

        public ResultUI(List<GameObject> allCar, GameObject myCar)
        {
            this.allCar = allCar;
            this.myCar = myCar;
            createUIAsync("UI_CrazyBus", "ResultUI", uiComplete);
        }

        void uiComplete(object _data)
        {
            showRank(allCar, myCar);
            int people = (int) myCar.GetComponent<PeopleNum>().num;
            // Seven passengers give 70 coins.
            int reward = people * coinPerPeople;
            mainView.GetChild("reward").text = reward.ToString();
            UserManager.GetInstance().addGame(people, reward);
            mainView.GetChild("replayBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("onReplay"));
            mainView.GetChild("homeBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("onBackHome"));
        }
    }
}
