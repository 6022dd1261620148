// Stand-in for the ad network SDK behind ADManager: ad readiness, rewarded videos and analytics
// events. No ad service is reached; Enabled = false plays a device with no ads at all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetwork
{
    public static class AdSdk
    {
        public static bool Enabled = true;
        public static readonly List<string> Events = new List<string>();

        public static bool IsReady(string placement)
        {
            return Enabled;
        }

        /// <summary>
        /// Plays the rewarded video and reports it watched to the end.
        /// </summary>
        public static void ShowRewardedVideo(string placement, Action<string> watched)
        {
            if (!Enabled)
            {
                return;
            }
            Debug.Log("ad video played: " + placement);
            watched(placement);
        }

        public static void RecordEvent(string id, string label)
        {
            Events.Add(id);
            Debug.Log("analytics " + id + " " + label);
        }
    }
}
