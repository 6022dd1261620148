using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Home screen: coins, the start button and the skin carousel. The coins are shown anew when a
    /// skin is chosen or bought ("skinChange").
    /// </summary>
    public class LoginUI : BaseSprite
    {
        public LoginUI()
        {
            createUIAsync("UI_CrazyBus", "LoginUI", uiComplete);
        }

        void uiComplete(object _data)
        {
            showCoin(null);
            EventManager.GetInstance.AddEventListener("skinChange", showCoin);
            mainView.GetChild("startBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("BeginGame"));
            mainView.GetChild("skinBtn").onClick.Add(() => new SkinUI());
        }

        void showCoin(object _data)
        {
            mainView.GetChild("coin").text = PlayerPrefs.GetInt("coin", 0).ToString();
        }

        public override void dispose()
        {
            EventManager.GetInstance.RemoveEventListener("skinChange", showCoin);
            base.dispose();
        }
    }
}
