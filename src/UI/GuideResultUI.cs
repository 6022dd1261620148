namespace Game.CrazyBus.Scripts.UI
{
    public class GuideResultUI : BaseSprite
    {
    }
}
