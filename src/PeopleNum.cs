using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Passengers of a car, or waiting at a stop. A car shows a head bar with its name, level,
    /// passengers and a speech bubble.
    /// </summary>
    public class PeopleNum : MonoBehaviour
    {
        private static readonly string[] rivalNames = {"飞毛腿", "老司机", "小旋风", "路霸", "闪电侠", "慢吞吞"};
        private static int named;
        public float num;
        public int id;
        public int Hard;
        public int levels;
        public string nameStr;
        public GObject objArrow;
        public GComponent headBar;

        private void Awake()
        {
            // Rivals keep this name; the player's car gets its own right after.
            nameStr = rivalNames[named++ % rivalNames.Length];
        }

        private void Start()
        {
            if (GetComponent<CarController>() == null)
            {
                return;
            }
            headBar = UIPackage.CreateObject("UI_CrazyBus", "HeadBar").asCom;
            GRoot.inst.AddChild(headBar);
            headBar.GetChild("name").text = nameStr;
            headBar.GetChild("level").text = levels.ToString();
        }

        private void Update()
        {
            if (headBar != null)
            {
                headBar.GetChild("num").text = ((int) num).ToString();
            }
        }

        private void OnDestroy()
        {
            headBar?.Dispose();
            objArrow?.RemoveSelf();
        }

        /// <summary>
        /// Adds passengers and shows the plain (1jisuanhua) or the bonus (2jisuanhua) effect.
        /// </summary>
        public void AddPeople(float n, bool plain)
        {
            num += n;
            GameObject effect = ResLoadManager.getRes(plain ? "Prefab/1jisuanhua" : "Prefab/2jisuanhua");
            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;
            Timers.inst.Add(0.5f, 1, _ => Destroy(effect));
        }

        public void deletePeople()
        {
            num--;
            UIManager.GetInstance().addShopValue(gameObject);
        }

        public void say(int cars)
        {
            talk(cars > 1 ? "别抢我的乘客！" : "上车啦！");
        }

        public void sayWudi()
        {
            talk("我是第一，警察来了！");
        }

        public void sayFollow()
        {
            talk("警察在追第一名，快跟上！");
        }

        private void talk(string words)
        {
            if (headBar != null)
            {
                headBar.GetChild("bubble").text = words;
            }
        }
    }
}
