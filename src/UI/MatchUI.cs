using FairyGUI;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Matching screen: after a short wait it closes and the race begins ("MatchBegin").
    /// </summary>
    public class MatchUI : BaseSprite
    {
        private const float matchTime = 2;

        public MatchUI()
        {
            createUIAsync("UI_CrazyBus", "MatchUI", uiComplete);
        }

        void uiComplete(object _data)
        {
            Timers.inst.Add(matchTime, 1, matched);
        }

        void matched(object _data)
        {
            dispose();
            EventManager.GetInstance.DispatchEvent("MatchBegin");
        }
    }
}
