using System;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// The player's saved data, kept in PlayerPrefs.
    /// </summary>
    public class UserManager
    {
        static UserManager _instance;

        /// <summary>
        /// Total passengers that reach each level above 0. Level 2 is the "逐渐熟练" tier.
        /// </summary>
        private static readonly int[] levelPeople = {500, 2000, 5000, 10000, 20000};

        /// <summary>
        /// Each entry is "index,999" when the skin is owned and "index,0" when it is not.
        /// </summary>
        public string[] skins = new string[13];

        /// <summary>
        /// Saved only by setCurrentSkin; a test-drive sets it for this run alone.
        /// </summary>
        public int currentSkin;

        private UserManager()
        {
            currentSkin = PlayerPrefs.GetInt("currentSkin", 0);
            for (int i = 0; i < skins.Length; i++)
            {
                skins[i] = PlayerPrefs.GetString("skin" + i, i + "," + (i == 0 ? 999 : 0));
            }
        }

        public static UserManager GetInstance()
        {
            if (_instance == null)
                _instance = new UserManager();
            return _instance;
        }

        public int totalPeople
        {
            get => PlayerPrefs.GetInt("totalPeople");
            set => PlayerPrefs.SetInt("totalPeople", value);
        }

        public int gameCount
        {
            get => PlayerPrefs.GetInt("gameCount");
            set => PlayerPrefs.SetInt("gameCount", value);
        }

        public int totalGame
        {
            get => PlayerPrefs.GetInt("totalGame");
            set => PlayerPrefs.SetInt("totalGame", value);
        }

        /// <summary>
        /// Made once, on first use.
        /// </summary>
        public string getName()
        {
            if (!PlayerPrefs.HasKey("name"))
            {
                PlayerPrefs.SetString("name", "玩家" + UnityEngine.Random.Range(1000, 10000));
            }
            return PlayerPrefs.GetString("name");
        }

        public int getLevel()
        {
            int level = 0;
            while (level < levelPeople.Length && totalPeople >= levelPeople[level])
            {
                level++;
            }
            return level;
        }

        public void DelePeopleToday()
        {
            PlayerPrefs.SetString("totalPeopleToday", DateTime.Now.Day + "|0");
        }

        /// <summary>
        /// Counts a login day, once a day. The 3rd day unlocks skin 10 and the 7th skin 12.
        /// </summary>
        public void setTotalLogin()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetString("loginDate") == today)
            {
                return;
            }
            PlayerPrefs.SetString("loginDate", today);
            int days = PlayerPrefs.GetInt("totalLogin") + 1;
            PlayerPrefs.SetInt("totalLogin", days);
            if (days == 3)
            {
                unlockSkin(10);
            }
            if (days == 7)
            {
                unlockSkin(12);
            }
        }

        /// <summary>
        /// 1 until the guide level ends.
        /// </summary>
        public int getNewGuide()
        {
            return PlayerPrefs.GetInt("newGuide", 1);
        }

        public void endGuide()
        {
            PlayerPrefs.SetInt("newGuide", 0);
        }

        public void setCurrentSkin(int index)
        {
            currentSkin = index;
            PlayerPrefs.SetInt("currentSkin", index);
        }

        public void unlockSkin(int index)
        {
            skins[index] = index + ",999";
            PlayerPrefs.SetString("skin" + index, skins[index]);
        }

        public void DeleteCoin(int coin)
        {
            PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") - coin);
        }

        /// <summary>
        /// Records a finished round: its passengers, also into today's "day|count", and its coins.
        /// </summary>
        public void addGame(int people, int coin)
        {
            totalGame++;
            gameCount++;
            totalPeople += people;
            string[] today = PlayerPrefs.GetString("totalPeopleToday", "01|0").Split('|');
            int count = today[0] == DateTime.Now.Day.ToString() ? int.Parse(today[1]) : 0;
            PlayerPrefs.SetString("totalPeopleToday", DateTime.Now.Day + "|" + (count + people));
            PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + coin);
        }
    }
}
