using AdNetwork;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Asks the ad network and answers through events: name + "_ready_success" or
    /// "_ready_fail", and name + "_video_success" for a video watched to the end.
    /// </summary>
    public class ADManager
    {
        private static ADManager _instance;

        public static ADManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ADManager();
                return _instance;
            }
        }

        public void IsAdReady(string name)
        {
            EventManager.GetInstance.DispatchEvent(name + (AdSdk.IsReady(name) ? "_ready_success" : "_ready_fail"));
        }

        public void OpenAd(string name)
        {
            AdSdk.ShowRewardedVideo(name, placement => EventManager.GetInstance.DispatchEvent(placement + "_video_success"));
        }

        public void TJCustomEvent(string id, string label)
        {
            AdSdk.RecordEvent(id, label);
        }
    }
}
