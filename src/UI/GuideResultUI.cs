using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// The guide round's result: the player's row; replay dispatches "onReplay", home "onBackHome".
    /// </summary>
    public class GuideResultUI : BaseSprite
    {
        public GuideResultUI(List<GameObject> allCar, GameObject myCar)
        {
            createUIAsync("UI_CrazyBus", "GuideResultUI", _ =>
            {
                showRank(allCar, myCar);
                mainView.GetChild("replayBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("onReplay"));
                mainView.GetChild("homeBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("onBackHome"));
            });
        }
    }
}
