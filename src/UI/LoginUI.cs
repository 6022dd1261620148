using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Home screen: coins, the start button and the skin carousel.
    /// </summary>
    public class LoginUI : BaseSprite
    {
        public LoginUI()
        {
            createUIAsync("UI_CrazyBus", "LoginUI", uiComplete);
        }

        void uiComplete(object _data)
        {
            mainView.GetChild("coin").text = PlayerPrefs.GetInt("coin", 0).ToString();
            mainView.GetChild("startBtn").onClick.Add(() => EventManager.GetInstance.DispatchEvent("BeginGame"));
            mainView.GetChild("skinBtn").onClick.Add(() => new SkinUI());
        }
    }
}
