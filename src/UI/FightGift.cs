namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Gift screen before a match: gift1 to gift3 set InitGame.fightBuff to 1 to 3, skipBtn
    /// leaves it. Either closes the screen and dispatches "PropBegin".
    /// </summary>
    public class FightGift : BaseSprite
    {
        public FightGift()
        {
            createUIAsync("UI_CrazyBus", "FightGift", uiComplete);
        }

        void uiComplete(object _data)
        {
            for (int i = 1; i <= 3; i++)
            {
                int buff = i;
                mainView.GetChild("gift" + i).onClick.Add(() => choose(buff));
            }
            mainView.GetChild("skipBtn").onClick.Add(() => choose(0));
        }

        void choose(int buff)
        {
            InitGame.fightBuff = buff;
            dispose();
            EventManager.GetInstance.DispatchEvent("PropBegin");
        }
    }
}
