/*
 * Runs one play session from the home screen through a timed round and back. Start registers event
 * listeners and shows the home scene. The events then step through begin, match screen and fight
 * start: the player's car, five AI cars and two police cars spawn, and four shops follow 3 seconds
 * later. A FairyGUI timer runs GetPeople every 0.05 s to move people from shops into slow cars and
 * re-sort the ranking, while Update moves the camera, steers AI cars to shops and, near the end,
 * sends police after the leader. Shop state lives in shopList, shopPosList and hasPoint, and
 * disposeAll tears it all down for a replay or a return home.
 */
using System;
using System.Collections.Generic;
using DW;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Game.CrazyBus.Scripts
{
    public class InitGame : MonoBehaviour
    {
        /// <summary>
        /// Read once in Start. When set, a round begins at once and the flag is cleared, so a later
        /// Start goes only to the home screen.
        /// </summary>
        public static bool IsReplay = false;
        /// <summary>
        /// How many shops initShop places at once, each on a different ShopPoint.
        /// </summary>
        private int shopNum = 4;
        /// <summary>
        /// Live shop objects, read by GetPeople and Update. Entries are added and removed together
        /// with shopPosList, so the same index refers to the same shop in both lists.
        /// </summary>
        private List<GameObject> shopList = new List<GameObject>();
        public GameObject map;
        public GameObject map2;
        public GameObject map3;
        public GameObject shadow;
        public GameObject shouye;
        private List<Vector3> shopPosList = new List<Vector3>();
        public GameObject cameraParent;
        private int copNum = 1;
        private List<GameObject> copList = new List<GameObject>();
        private bool djVideo = false;
        /// <summary>
        /// Points tagged "Point", refilled by initPointList at each fight start. Every AI car's
        /// CarAI holds this same list object, not a copy.
        /// </summary>
        private List<GameObject> pointList = new List<GameObject>();
        private List<GameObject> AiCarList = new List<GameObject>();
        private List<GameObject> allCar = new List<GameObject>();
        /// <summary>
        /// ShopPoint objects that hold a shop now. refreshShop only picks new spots outside this
        /// list, and disposeAll clears it.
        /// </summary>
        private List<GameObject> hasPoint = new List<GameObject>();
        private List<Vector3> paramList = new List<Vector3>();
        private GameObject myCar;
        /// <summary>
        /// ori is the camera position and offset is the car position, both taken at spawn. Update
        /// puts the camera at ori plus the car's horizontal movement since then: a car moving from
        /// (0,0,0) to (2,1,3) moves the camera by (2,0,3).
        /// </summary>
        private Vector3 ori;
        private Vector3 offset;
        private int peopleCount;
        /// <summary>
        /// True while a round runs; Update uses it to drive the camera.
        /// </summary>
        public static bool isBeginGame;
        /// <summary>
        /// Cleared at the start of each fight.
        /// </summary>
        public static bool hasCopCatch;
        private GuideLevel guideLevel;
        /// <summary>
        /// Reset to 0 by beginGame. In GetPeople, 1, 2 and 3 pick per1, per2 and per3 as a
        /// percentage bonus; any other value gives a plain 1.
        /// </summary>
        public static int fightBuff;
        private bool isRefreshShop;
        /// <summary>
        /// Scratch vector that Update overwrites every frame.
        /// </summary>
        private Vector3 result;
        /// <summary>
        /// Percent bonuses: with per1 = 10 and fightBuff 1, a pickup adds 1 + 10/100 = 1.1.
        /// </summary>
        public static float per1 = 10;
        public static float per2 = 15;
        public static float per3 = 20;

        private void Start()
        {
            PlayerPrefs.SetInt("isTry", 0);
            // On the very first launch only, the user's name, level, total people and device
            // details go once through HttpNet.
            if (!PlayerPrefs.HasKey("isFirstGame"))
            {
                PlayerPrefs.SetInt("isFirstGame", 0);
                HttpNet.instance.SendMes(UI.UserManager.GetInstance().getName(), AndroidManager.GetImei(),
                    UI.UserManager.GetInstance().getLevel(),
                    UI.UserManager.GetInstance().totalPeople, AndroidManager.GetPackageName());
            }

            // The saved value has the form "day|count". If its day differs from today's day of
            // month, the daily tally is reset: on the 5th, "5|120" is kept and "4|120" is reset.
            // Day.ToString() has no leading zero, so the default "01|0" never matches and a
            // missing key always resets.
            if (DateTime.Now.Day.ToString() != PlayerPrefs.GetString("totalPeopleToday", "01|0").Split('|')[0])
            {
                UserManager.GetInstance().DelePeopleToday();
            }

            Application.targetFrameRate = 60;
            Input.multiTouchEnabled = false;
            UserManager.GetInstance();

            ResLoadManager.preLoad("Prefab/chengkelaixi");
            ResLoadManager.preLoad("Prefab/2jisuanhua");
            ResLoadManager.preLoad("Prefab/1jisuanhua");
            ResLoadManager.preLoad("Prefab/human1");
            ResLoadManager.preLoad("Prefab/human2");
            ResLoadManager.preLoad("Prefab/human3");
            ResLoadManager.preLoad("Prefab/human4");
            ResLoadManager.preLoad("Prefab/human5");

            // All listeners are added once here. The "respawn" and "RebornCar" listeners are added
            // by intoFightScene instead.
            EventManager.GetInstance.AddEventListener("BeginGame", beginGame);
            EventManager.GetInstance.AddEventListener("GameOver", gameOver);
            EventManager.GetInstance.AddEventListener("PropBegin", InitMatchUI);
            EventManager.GetInstance.AddEventListener("MatchBegin", intoFightScene);
            EventManager.GetInstance.AddEventListener("onReplay", onReplay);
            EventManager.GetInstance.AddEventListener("onBackHome", onBackHome);
            EventManager.GetInstance.AddEventListener("RefreshPeople", RefreshPeople);
            EventManager.GetInstance.AddEventListener("ResetCop", ResetCop);
            EventManager.GetInstance.AddEventListener("skinChange", SkinChange);
            EventManager.GetInstance.AddEventListener("dj_mfzs_ready_fail", djFail);
            EventManager.GetInstance.AddEventListener("dj_mfzs_ready_success", djSuccess);
            
            // A replay starts its round before the shadow setup and initUI, which still run after
            // it.
            if (IsReplay)
            {
                beginGame(null);
                IsReplay = false;
            }

            // On the home scene the shadow projector uses shouye's camera. showFightGameObject
            // switches it with setCamera2.
            shadow.SetActive(true);
            shadow.GetComponent<ShadowProjector>()
                .setCamera(shouye.transform.Find("Camera").gameObject);
            UserManager.GetInstance().setTotalLogin();
            initUI();
        }

        /// <summary>
        /// Runs when the ad check on "dj_mfzs" fails: the match screen opens directly.
        /// </summary>
        private void djFail(object data)
        {
            djVideo = false;
            InitMatchUI(null);
        }

        /// <summary>
        /// On success, every third game (gameCount % 3 == 0, so also 0) shows FightGift instead of
        /// the match screen: 6 gives the gift, 7 gives MatchUI.
        /// </summary>
        private void djSuccess(object data)
        {
            djVideo = true;
            if (UserManager.GetInstance().gameCount % 3 == 0)
            {
                Debug.Log("GIFT");
                new FightGift();
            }
            else
            {
                InitMatchUI(null);
            }
        }

        private void SkinChange(object _data)
        {
            UIManager.GetInstance().changeLoginSkin();
        }

        /// <summary>
        /// Puts both police cars back on their tagged spawn points and sets their cooldown. While
        /// isCd is set, Update sends them to those points instead of the leader. Needs the two cars
        /// from initPoliceCar.
        /// </summary>
        private void ResetCop(object data)
        {
            copList[0].transform.position = GameObject.FindWithTag("CopPoint").transform.position;
            copList[0].GetComponent<CarController>().isCd = true;
            copList[1].transform.position = GameObject.FindWithTag("CopPoint2").transform.position;
            copList[1].GetComponent<CarController>().isCd = true;
            // One-shot timer: after 5 s freshCopCd lifts the cooldown on both cars.
            Timers.inst.Add(5f, 1, freshCopCd);
        }

        private void freshCopCd(object data)
        {
            copList[0].GetComponent<CarController>().isCd = false;
            copList[1].GetComponent<CarController>().isCd = false;
        }

        /// <summary>
        /// The data must be a boxed Vector3. The spot is clamped to x &gt;= -3.9 and y &gt;= 0, so
        /// (-5, -1, 2) becomes (-3.9, 0, 2). This shop is not put in hasPoint.
        /// </summary>
        private void RefreshPeople(object data)
        {
            Debug.Log("死亡刷新");
            GameObject shopObj = ResLoadManager.getRes("Prefab/Shop");
            Vector3 v = (Vector3)data;
            if (v.x < -3.9)
            {
                v.x = -3.9f;
            }

            if (v.y < 0)
            {
                v.y = 0;
            }

            shopObj.transform.position = v;
            shopObj.AddComponent<Shop>();
            shopList.Add(shopObj);
            shopPosList.Add(shopObj.transform.position);
            UIManager.GetInstance().addShop50(shopObj);
        }

        /// <summary>
        /// Ends the round, destroys every spawned object, then shows the home UI and scene.
        /// </summary>
        private void onBackHome(object _data)
        {
            isBeginGame = false;
            disposeAll();
            UIManager.GetInstance().showLogin();
            showLoginGameObject();
        }

        /// <summary>
        /// Hides all three maps and restarts the animation on the five home-screen figures.
        /// </summary>
        private void showLoginGameObject()
        {
            map.SetActive(false);
            map2.SetActive(false);
            map3.SetActive(false);
            shouye.SetActive(true);
            shouye.transform.Find("01/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("02/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("03/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("04/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shouye.transform.Find("05/human").GetComponent<RandomPlayAniOnStart>().rePlay();
            shadow.GetComponent<ShadowProjector>()
                .setCamera(shouye.transform.Find("Camera").gameObject);
        }

        private void showFightGameObject()
        {
            // Range(0,100) with ints gives 0 to 99, so each layout has an even chance: map and
            // map2 together, or map3 alone.
            int r = UnityEngine.Random.Range(0, 100);
            if (r < 50)
            {
                map.SetActive(true);
                map2.SetActive(true);
                map3.SetActive(false);
            }
            else
            {
                map.SetActive(false);
                map2.SetActive(false);
                map3.SetActive(true);
            }

            // Replaces the inspector value with the object tagged MainCamera. initMy and Update
            // move this object.
            cameraParent = GameObject.FindWithTag("MainCamera");
            Debug.Log(cameraParent.transform.parent.name);
            shouye.SetActive(false);
            shadow.GetComponent<ShadowProjector>().setCamera2();
        }

        /// <summary>
        /// Object.Destroy only takes effect at the end of the frame, so the 0.1 s delay starts the
        /// new round after the old objects are gone.
        /// </summary>
        private void onReplay(object _data)
        {
            disposeAll();
            Timers.inst.Add(0.1f, 1, beginGame);
        }

        /// <summary>
        /// Destroys the AI cars, police cars, shops and the player's car, and empties their lists.
        /// Because copList is emptied, initPoliceCar builds new police cars next round. allCar,
        /// pointList and shopPosList are left as they are; intoFightScene and initShop rebuild
        /// them.
        /// </summary>
        private void disposeAll()
        {
            for (int i = 0; i < AiCarList.Count; i++)
            {
                Object.Destroy(AiCarList[i]);
            }

            AiCarList.Clear();
            for (int i = 0; i < copList.Count; i++)
            {
                Object.Destroy(copList[i]);
            }

            copList.Clear();
            for (int i = 0; i < shopList.Count; i++)
            {
                Object.Destroy(shopList[i]);
            }

            shopList.Clear();
            hasPoint.Clear();
            AudioManager.instance.stopCop();
            peopleCount = 0;
            Object.Destroy(myCar);
            UIManager.GetInstance().DisposeAll();
        }

        /// <summary>
        /// Handler for "RebornCar": the data must be the car's GameObject. Physics is turned back
        /// on, the car moves to a random Point with zero rotation, and its skin's chebao child is
        /// switched off and on so its enable logic runs again.
        /// </summary>
        private void RebornCar(object _data)
        {
            GameObject loser = _data as GameObject;
            loser.GetComponent<Rigidbody>().isKinematic = false;
            // A copy, because randomRemove takes an item out of the list it gets, and pointList
            // itself must stay whole for the AI cars that share it.
            List<GameObject> points = new List<GameObject>(pointList.ToArray());
            loser.transform.position = MathUtil.randomRemove(points).transform.position;
            loser.transform.eulerAngles = Vector3.zero;
            if (loser.GetComponent<SkinController>() != null)
            {
                string skin = loser.GetComponent<SkinController>().skin;
                loser.transform.Find(skin + "/chebao").gameObject.SetActive(false);
                loser.transform.Find(skin + "/chebao").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Stops the repeating GetPeople timer so shop pickups end. The result screen is skipped
        /// while getNewGuide() is 1, the guide mode.
        /// </summary>
        private void gameOver(object _data = null)
        {
            isBeginGame = false;
            Timers.inst.Remove(GetPeople);
            if (UserManager.GetInstance().getNewGuide() != 1)
            {
                UIManager.GetInstance().showResult(allCar, myCar);
            }
        }

        /// <summary>
        /// Handler for "respawn": moves the given car to a random Point. The copy keeps pointList
        /// whole.
        /// </summary>
        private void ResetCar(object car)
        {
            List<GameObject> points = new List<GameObject>(pointList.ToArray());
            (car as GameObject).transform.position = MathUtil.randomRemove(points).transform.position;
        }

        private void initUI()
        {
            UserManager.GetInstance();
            showLoginGameObject();
            UIManager.GetInstance().showLogin();
        }

        /// <summary>
        /// Three paths. In guide mode a GuideLevel takes over. With fewer than 2 games played,
        /// FightGift shows. Otherwise the ad "dj_mfzs" is checked, and the answer comes back as the
        /// dj_mfzs_ready_* events.
        /// </summary>
        private void beginGame(object data)
        {
            fightBuff = 0;
            if (UserManager.GetInstance().getNewGuide() == 1)
            {
                isBeginGame = true;
                guideLevel = new GuideLevel(map, map2, shadow, shouye, cameraParent);
                return;
            }

            if (UserManager.GetInstance().totalGame < 2)
            {
                new FightGift();
                return;
            }

            ADManager.Instance.IsAdReady("dj_mfzs");
            // In the Windows editor the same every-third-game rule as djSuccess is applied here
            // directly.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (UserManager.GetInstance().gameCount % 3 == 0)
                {
                    new FightGift();
                }
                else
                {
                    InitMatchUI(null);
                }
            }
        }

        private void InitMatchUI(object data)
        {
            new MatchUI();
        }

        /// <summary>
        /// Handler for "MatchBegin". Order matters: points are loaded first, and the same copy p
        /// goes to initMy and then initAI, so randomRemove gives the player and the five AI cars
        /// six different spawn points.
        /// </summary>
        private void intoFightScene(object data)
        {
            EventManager.GetInstance.AddEventListener("respawn", ResetCar);

            EventManager.GetInstance.AddEventListener("RebornCar", RebornCar);
            showFightGameObject();
            hasCopCatch = false;
            isBeginGame = true;
            initPointList();
            List<GameObject> p = new List<GameObject>(pointList.ToArray());
            initMy(p);
            initAI(p);
            initPoliceCar();
            UIManager.GetInstance().showFight();
            UIManager.GetInstance().hideCopUI();
            // Shops arrive 3 s after the fight starts, and initShop also starts pickups and AI
            // routing.
            Timers.inst.Add(3f, 1, initShop);

            // initAI tags its cars "Enemy", so this plus myCar is the full ranked field that
            // GetPeople sorts.
            GameObject[] AI = GameObject.FindGameObjectsWithTag("Enemy");
            allCar.Clear();
            for (int i = 0; i < AI.Length; i++)
            {
                allCar.Add(AI[i]);
            }

            allCar.Add(myCar);
            UIManager.GetInstance().showFightRank(allCar, myCar);
        }

        private void initPointList()
        {
            pointList.Clear();
            GameObject[] point = GameObject.FindGameObjectsWithTag("Point");
            for (int i = 0; i < point.Length; i++)
            {
                pointList.Add(point[i]);
            }
        }

        /// <summary>
        /// Only builds cars when copList is empty, which is true after disposeAll. Both cars start
        /// kinematic and parked; Update turns on their physics and AI near the end of the round.
        /// Other methods read copList[0] and copList[1], so both are needed.
        /// </summary>
        private void initPoliceCar(object _data = null)
        {
            if (copList.Count == 0)
            {
                GameObject copCar = (GameObject) Instantiate(Resources.Load("Prefab/CopCar"));
                copCar.transform.position = GameObject.FindWithTag("CopPoint").transform.position;
                copCar.GetComponent<Rigidbody>().isKinematic = true;
                copCar.GetComponent<CarAI>().isCop = true;
                copList.Add(copCar);

                GameObject copCar2 = (GameObject) Instantiate(Resources.Load("Prefab/CopCar"));
                copCar2.transform.position = GameObject.FindWithTag("CopPoint2").transform.position;
                copCar2.GetComponent<Rigidbody>().isKinematic = true;
                copCar2.GetComponent<CarAI>().isCop = true;
                copList.Add(copCar2);
            }
        }

        /// <summary>
        /// Makes five AI cars with PeopleNum ids 2 to 6; the player has id 1. Needs at least five
        /// points left in p after initMy took one.
        /// </summary>
        private void initAI(List<GameObject> p)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject aiCar = (GameObject) Instantiate(Resources.Load("Prefab/Car5"));
                aiCar.tag = "Enemy";
                aiCar.transform.position = MathUtil.randomRemove(p).transform.position;
                aiCar.GetComponent<CarAI>().pointList = pointList;
                // randomList picks from the full shared list without removing, so AI first targets
                // may repeat.
                aiCar.GetComponent<CarAI>().ChangeTarget(MathUtil.randomList(pointList));
                aiCar.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Small";
                aiCar.AddComponent<PeopleNum>();
                aiCar.GetComponent<PeopleNum>().id = i + 2;

                aiCar.GetComponent<SkinChange>().changeSkin("");
                aiCar.GetComponent<CarAI>().enabled = true;
                aiCar.AddComponent<SkinController>();

                AiCarList.Add(aiCar);
            }

            // Difficulty by player level. At 0 to 1, cars 0 and 1 get Hard 0 and cars 2 to 4 get
            // Hard 1. At 2 to 3, they get 1 and 2. Any other level, including negative ones, gives
            // 1, 1, 2, 2, 3.
            int currentLevel = UI.UserManager.GetInstance().getLevel();
            if (currentLevel >= 0 && currentLevel <= 1)
            {
                for (int i = 0; i < 2; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 0;
                }

                for (int i = 2; i < 5; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 1;
                }
            }
            else if (currentLevel >= 2 && currentLevel <= 3)
            {
                for (int i = 0; i < 2; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 1;
                }

                for (int i = 2; i < 5; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 2;
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 1;
                }
                for (int i = 2; i < 4; i++)
                {
                    AiCarList[i].GetComponent<PeopleNum>().Hard = 2;
                }

                AiCarList[4].GetComponent<PeopleNum>().Hard = 3;
            }
        }

        /// <summary>
        /// Picks the prefab by currentSkin: 0 to 5 (and any negative) use Car5, 6 to 9 use Car5_L,
        /// 10 and 11 use Car5_H, and 12 or more use Car5_R.
        /// </summary>
        private void initMy(List<GameObject> p)
        {
            if (UI.UserManager.GetInstance().currentSkin + 1 < 7)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 7)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_L"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 8)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_L"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 9)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_L"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 10)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_L"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 11)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_H"));
            }
            else if (UI.UserManager.GetInstance().currentSkin + 1 == 12)
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_H"));
            }
            else
            {
                myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5_R"));
            }

            myCar.name = "MyCar";
            myCar.transform.position = MathUtil.randomRemove(p).transform.position;
            // The camera sits at a fixed offset from the car, and ori and offset are stored here
            // for Update's follow.
            cameraParent.transform.position = myCar.transform.position + new Vector3(-0.525f, 3.74f, 3.295f);
            ori = cameraParent.transform.position;
            offset = myCar.transform.position;
            myCar.transform.Find("HeadCollider").GetComponent<HitScript>().mass = 1f;
            myCar.AddComponent<PeopleNum>();
            myCar.GetComponent<PeopleNum>().levels = UI.UserManager.GetInstance().getLevel();
            myCar.GetComponent<PeopleNum>().nameStr = UI.UserManager.GetInstance().getName();
            myCar.GetComponent<PeopleNum>().id = 1;
            myCar.AddComponent<SkinController>();
            myCar.GetComponent<CarController>().isMyCar = true;
            // Skins 0 to 5 go through changeSkin and higher ones through changeSkin2, both
            // indexing SkinUI.skins by currentSkin.
            if (UI.UserManager.GetInstance().currentSkin + 1 < 7)
            {
                myCar.GetComponent<SkinChange>()
                    .changeSkin(UI.SkinUI.skins[UI.UserManager.GetInstance().currentSkin]);
            }
            else
            {
                myCar.GetComponent<SkinChange>()
                    .changeSkin2(UI.SkinUI.skins[UI.UserManager.GetInstance().currentSkin]);
            }

            // Switching the child off and on again runs its enable logic afresh.
            myCar.transform.Find("Small/chebao").gameObject.SetActive(false);
            myCar.transform.Find("Small/chebao").gameObject.SetActive(true);
        }

        /// <summary>
        /// Timer callback. Clears all shops, tracked or just tagged "Shop", then places shopNum
        /// shops on different random ShopPoints and records each in hasPoint. Needs at least
        /// shopNum ShopPoints.
        /// </summary>
        private void initShop(object param)
        {
            for (int i = 0; i < shopList.Count; i++)
            {
                Object.Destroy(shopList[i]);
            }

            shopList.Clear();
            shopPosList.Clear();
            GameObject[] shop = GameObject.FindGameObjectsWithTag("Shop");
            for (int i = 0; i < shop.Length; i++)
            {
                Object.Destroy(shop[i]);
            }

            GameObject[] shopPoint = GameObject.FindGameObjectsWithTag("ShopPoint");
            List<GameObject> s = new List<GameObject>();
            for (int i = 0; i < shopPoint.Length; i++)
            {
                s.Add(shopPoint[i]);
            }

            for (int i = 0; i < shopNum; i++)
            {
                GameObject shopObj = (GameObject) Instantiate(Resources.Load("Prefab/Shop"));
                GameObject point = MathUtil.randomRemove(s);
                shopObj.transform.position = point.transform.position;
                hasPoint.Add(point);
                shopObj.AddComponent<Shop>();
                shopList.Add(shopObj);
                shopPosList.Add(shopObj.transform.position);
            }

            // Turns on AI shop routing in Update.
            isRefreshShop = true;
            UIManager.GetInstance().showFightShop();
            // Removing first keeps only one GetPeople timer. A repeat of -1 makes FairyGUI run it
            // until gameOver removes it.
            Timers.inst.Remove(GetPeople);
            Timers.inst.Add(0.05f, -1, GetPeople);
        }

        /// <summary>
        /// For each shop, each collider in the shop whose root has PeopleNum and speed below 0.6
        /// gains one person, and the shop loses one. Two slow cars in one shop drain 2 per tick.
        /// </summary>
        private void GetPeople(object data)
        {
            for (int i = 0; i < shopList.Count; i++)
            {
                List<GameObject> colliders = shopList[i].GetComponent<Shop>().colliders;
                if (colliders.Count > 0)
                {
                    for (int j = 0; j < colliders.Count; j++)
                    {
                        PeopleNum peopleNum = colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject
                            .GetComponent<PeopleNum>();
                        if (peopleNum != null)
                        {
                            if (colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject.GetComponent<Rigidbody>()
                                    .velocity.magnitude < 0.6f)
                            {
                                // Only roots tagged "Car" get the fightBuff bonus: with fightBuff
                                // 2, AddPeople(1.15, false). AI cars are tagged "Enemy", so they
                                // take the plain branch.
                                if (colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject.tag == "Car")
                                {
                                    if (fightBuff == 1)
                                    {
                                        peopleNum.AddPeople(1 + (per1 / 100), false);
                                    }
                                    else if (fightBuff == 2)
                                    {
                                        peopleNum.AddPeople(1 + (per2 / 100), false);
                                    }
                                    else if (fightBuff == 3)
                                    {
                                        peopleNum.AddPeople(1 + (per3 / 100), false);
                                    }
                                    else
                                    {
                                        peopleNum.AddPeople(1, true);
                                    }
                                }
                                else
                                {
                                    peopleNum.AddPeople(1, true);
                                }

                                if (colliders[j].gameObject.GetComponent<HitAssist>().rootGameObject == myCar)
                                {
                                    // Only the player's car speaks, and it is passed how many
                                    // colliders are in that shop.
                                    peopleNum.say(colliders.Count);
                                }

                                // The shop prefab carries a PeopleNum holding how many people it
                                // has left.
                                shopList[i].GetComponent<PeopleNum>().deletePeople();
                                if (shopList[i].GetComponent<PeopleNum>().num == 0)
                                {
                                    // An empty shop is removed from both lists at the same index
                                    // and its removal is scheduled. Returning at once stops the
                                    // loops from reading shifted indices, and skips this tick's
                                    // rank sort.
                                    Timers.inst.Add(0.001f, 1, removeShop, shopList[i]);
                                    shopList.RemoveAt(i);
                                    shopPosList.RemoveAt(i);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Sorts by people, most first; ties go by higher id first. With A(id 1)=5, B(id 3)=5
            // and C(id 2)=7, the order is C, B, A.
            allCar.Sort(delegate(GameObject left, GameObject right)
            {
                if (left.GetComponent<PeopleNum>().num > right.GetComponent<PeopleNum>().num) return -1;
                if (left.GetComponent<PeopleNum>().num == right.GetComponent<PeopleNum>().num)
                {
                    if (left.GetComponent<PeopleNum>().id > right.GetComponent<PeopleNum>().id) return -1;
                    return 1;
                }

                return 1;
            });
            UIManager.GetInstance().showFightRank(allCar, myCar);
        }

        /// <summary>
        /// Removes the shop's arrow and the shop, then asks refreshShop for a replacement. Destroy
        /// waits until the end of the frame, so the position can still be read afterwards.
        /// </summary>
        private void removeShop(object param)
        {
            ((GameObject) param).GetComponent<PeopleNum>().objArrow.RemoveSelf();
            Destroy((GameObject) param);
            refreshShop(((GameObject) param).transform.position);
        }

        private void refreshShop(Vector3 param)
        {
            Debug.Log("刷新点");
            // No replacement while the fight counter is between 0 and 60.
            if (UIManager.GetInstance().getFight() != null && UIManager.GetInstance().getFight().count >= 0 &&
                UIManager.GetInstance().getFight().count <= 60)
            {
                return;
            }

            // Free points are those not in hasPoint.
            GameObject[] shopPoints = GameObject.FindGameObjectsWithTag("ShopPoint");
            List<GameObject> s = new List<GameObject>();
            for (int i = 0; i < shopPoints.Length; i++)
            {
                if (hasPoint.Contains(shopPoints[i]))
                {
                    continue;
                }

                s.Add(shopPoints[i]);
            }

            // The free point is chosen before the old shop's point is released below, so a shop
            // never reappears on the spot it just left.
            GameObject point = s.Count > 0 ? MathUtil.randomRemove(s) : null;
            for (int i = 0; i < hasPoint.Count; i++)
            {
                // The old shop's point is found by exact equality of all three coordinates with
                // its position.
                if (hasPoint[i].transform.position.x == param.x)
                {
                    if (hasPoint[i].transform.position.y == param.y)
                    {
                        if (hasPoint[i].transform.position.z == param.z)
                        {
                            hasPoint.RemoveAt(i);
                        }
                    }
                }
            }

            // No replacement is made when every point was taken. Between 50 and 90 seconds left,
            // none is made while more than two points are still occupied. This thins out the stops
            // before the final minute.
            if (point == null || UIManager.GetInstance().getTime() < 90 && UIManager.GetInstance().getTime() > 50 &&
                hasPoint.Count > 2)
            {
                return;
            }

            // The new point is marked as taken before the shop is built on it.
            hasPoint.Add(point);
            GameObject shopObj = ResLoadManager.getRes("Prefab/Shop");
            shopObj.transform.position = point.transform.position;
            shopObj.AddComponent<Shop>();
            shopList.Add(shopObj);
            shopPosList.Add(shopObj.transform.position);
            UIManager.GetInstance().addShop(shopObj);
        }

        /// <summary>
        /// Runs every frame.
        /// </summary>
        void Update()
        {
            // In guide mode the camera follows GuideLevel's car with GuideLevel's ori and offset,
            // unless showOther is set, and nothing else here runs. beginGame sets guideLevel
            // together with isBeginGame.
            if (UserManager.GetInstance().getNewGuide() == 1)
            {
                if (isBeginGame && !guideLevel.showOther)
                {
                    result = guideLevel.offset - guideLevel.myCar.transform.position;
                    result.y = 0;
                    cameraParent.transform.position = guideLevel.ori - result;
                }

                return;
            }

            // Camera follow: result is the car's horizontal movement since spawn, negated, so ori
            // - result moves the camera with the car while its height stays fixed.
            if (isBeginGame)
            {
                result = offset - myCar.transform.position;
                result.y = 0;
                cameraParent.transform.position = ori - result;
            }

            if (isRefreshShop)
            {
                // Plays the people animation when the fight counter reads exactly 137.
                if (UIManager.GetInstance().getFight() != null &&
                    UIManager.GetInstance().getFight().count == 137)
                {
                    UIManager.GetInstance().showPeopleAni();
                }

                // Each frame every AI car gets a shop. A shop is eligible if at most 2 cars have
                // claimed it in TargetCar, or if this car has claimed it; the nearest eligible
                // shop wins. With no shops left, ChangeTarget3 runs.
                for (int i = 0; i < AiCarList.Count; i++)
                {
                    GameObject point = null;
                    float distance = 9999;
                    if (shopList.Count > 0)
                    {
                        // Hard above 1 first aims at a random shop. The nearest eligible shop then
                        // replaces it; if none is eligible the random one stays. These cars never
                        // claim a TargetCar place.
                        if (AiCarList[i].GetComponent<PeopleNum>().Hard > 1)
                        {
                            point = shopList[UnityEngine.Random.Range(0, shopList.Count)];
                            AiCarList[i].GetComponent<CarAI>().ChangeTarget(point);
                        }

                        for (int j = 0; j < shopList.Count; j++)
                        {
                            if (shopList[j].GetComponent<Shop>().TargetCar.Count <= 2||
                                shopList[j].GetComponent<Shop>().TargetCar.Contains(AiCarList[i]))
                            {
                                float d = Vector3.Distance(AiCarList[i].transform.position,
                                    shopList[j].transform.position);
                                if (d < distance)
                                {
                                    distance = d;
                                    point = shopList[j];
                                }
                            }
                        }
                        
                        if (AiCarList[i].GetComponent<PeopleNum>().Hard > 1)
                        {
                            AiCarList[i].GetComponent<CarAI>().ChangeTarget(point);
                        }
                        else if (point != null)
                        {
                            point.GetComponent<Shop>().TargetCar.Add(AiCarList[i]);
                            if (AiCarList[i].GetComponent<PeopleNum>().Hard == 0)
                            {
                                AiCarList[i].GetComponent<CarAI>().GoShop(point, 0.5f);
                            }
                            else
                            {
                                AiCarList[i].GetComponent<CarAI>().GoShop(point, 0.3f);
                            }
                        }
                        else
                        {
                            // If every shop is full, Hard 0 and 1 cars take the nearest shop of
                            // all, with no limit.
                            for (int j = 0; j < shopList.Count; j++)
                            {
                                float d = Vector3.Distance(AiCarList[i].transform.position,
                                    shopList[j].transform.position);
                                if (d < distance)
                                {
                                    distance = d;
                                    point = shopList[j];
                                }
                            }

                            point.GetComponent<Shop>().TargetCar.Add(AiCarList[i]);
                            if (AiCarList[i].GetComponent<PeopleNum>().Hard == 0)
                            {
                                AiCarList[i].GetComponent<CarAI>().GoShop(point, 0.5f);
                            }
                            else
                            {
                                AiCarList[i].GetComponent<CarAI>().GoShop(point, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        AiCarList[i].GetComponent<CarAI>().ChangeTarget3();
                    }
                }
            }

            // The warning shows while the counter is at 59 or 60 and is hidden at any other
            // counter value.
            if (UIManager.GetInstance().getFight() != null && UIManager.GetInstance().getFight().count <= 60 &&
                UIManager.GetInstance().getFight().count >= 59)
            {
                UIManager.GetInstance().showFightWarning();
            }
            else if (UIManager.GetInstance().getFight() != null)
            {
                UIManager.GetInstance().hideFightWarning();
            }

            // Last 60 counts: the leader is found and marked as the police target. Because of >=,
            // an AI car equal to the current best takes the lead, so the player leads only when
            // strictly ahead of every AI car. Player 8 and AI 8 make the AI car the leader.
            if (UIManager.GetInstance().getFight() != null && UIManager.GetInstance().getFight().count >= 0 &&
                UIManager.GetInstance().getFight().count <= 60&&myCar!=null)
            {
                float maxNum = myCar.GetComponent<PeopleNum>().num;
                GameObject max = myCar;
                for (int i = 0; i < AiCarList.Count; i++)
                {
                    if (AiCarList[i].GetComponent<PeopleNum>().num >= maxNum)
                    {
                        maxNum = AiCarList[i].GetComponent<PeopleNum>().num;
                        max = AiCarList[i];
                    }
                }

                if (max == myCar)
                {
                    myCar.GetComponent<PeopleNum>().sayWudi();
                    myCar.GetComponent<CarController>().setCopTarget(true);
                    for (int i = 0; i < AiCarList.Count; i++)
                    {
                        AiCarList[i].GetComponent<CarController>().setCopTarget(false);
                    }
                }
                else
                {
                    myCar.GetComponent<PeopleNum>().sayFollow();
                    myCar.GetComponent<CarController>().setCopTarget(false);
                    for (int i = 0; i < AiCarList.Count; i++)
                    {
                        if (max == AiCarList[i])
                        {
                            AiCarList[i].GetComponent<CarController>().setCopTarget(true);
                        }
                        else
                        {
                            AiCarList[i].GetComponent<CarController>().setCopTarget(false);
                        }
                    }
                }

                // A police car not on cooldown gets physics and AI, chases the leader, and shows
                // the police UI, flagged for whether the leader is the player. On cooldown it
                // heads back to its own spawn point.
                if (max != null && !copList[0].GetComponent<CarController>().isCd)
                {
                    copList[0].GetComponent<Rigidbody>().isKinematic = false;
                    copList[0].GetComponent<CarAI>().enabled = true;
                    copList[0].GetComponent<CarAI>().ChangeTarget(max);
                    if (max == myCar)
                    {
                        UIManager.GetInstance()
                            .showCopUI(max.GetComponent<PeopleNum>().nameStr, copList[0],
                                true);
                    }
                    else
                    {
                        UIManager.GetInstance()
                            .showCopUI(max.GetComponent<PeopleNum>().nameStr, copList[0],
                                false);
                    }
                }
                else
                {
                    copList[0].GetComponent<CarAI>().ChangeTarget(GameObject.FindWithTag("CopPoint"));
                    UIManager.GetInstance().hideCopUI();
                }

                // The second police car follows the same rule, with its own cooldown and
                // CopPoint2.
                if (max != null && !copList[1].GetComponent<CarController>().isCd)
                {
                    copList[1].GetComponent<Rigidbody>().isKinematic = false;
                    copList[1].GetComponent<CarAI>().enabled = true;
                    copList[1].GetComponent<CarAI>().ChangeTarget(max);
                    if (max == myCar)
                    {
                        UIManager.GetInstance()
                            .showCopUI(max.GetComponent<PeopleNum>().nameStr, copList[1],
                                true);
                    }
                    else
                    {
                        UIManager.GetInstance()
                            .showCopUI(max.GetComponent<PeopleNum>().nameStr, copList[1],
                                false);
                    }
                }
                else
                {
                    copList[1].GetComponent<CarAI>().ChangeTarget(GameObject.FindWithTag("CopPoint2"));
                    UIManager.GetInstance().hideCopUI();
                }
            }
        }
    }
}
