/*
 * Sets up the tutorial scene: it switches the maps on, hides the home view, points the shadow at
 * the main camera and closes open screens. It then places the player's car and one stop at random
 * tagged points. A 3-second timer takes down the hint screen. A 0.1-second timer polls the stop's
 * trigger list until a car enters, then ends the guide, removes both objects and shows the result.
 */
using System.Collections.Generic;
using DW;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// The new player's first round: one car and one stop on the map, and a hint (showOther while
    /// it shows). Reaching the stop ends the guide and opens the result screen.
    /// </summary>
    public class GuideLevel : BaseSprite
    {
        private const float hintTime = 3;
        public bool showOther;
        public Vector3 offset;
        public Vector3 ori;
        public GameObject myCar;
        private GameObject shop;

        public GuideLevel(GameObject map, GameObject map2, GameObject shadow, GameObject shouye, GameObject camera)
        {
            map.SetActive(true);
            map2.SetActive(true);
            shouye.SetActive(false);
            shadow.GetComponent<ShadowProjector>().setCamera2();
            // Screens close before GuideUI is built, so the new hint screen is not closed with
            // them.
            UIManager.GetInstance().DisposeAll();

            myCar = Object.Instantiate((GameObject) Resources.Load("Prefab/Car5"));
            // This needs at least one object tagged Point; with none, indexing the empty list
            // throws.
            myCar.transform.position = MathUtil.randomList(new List<GameObject>(GameObject.FindGameObjectsWithTag("Point"))).transform.position;
            myCar.AddComponent<PeopleNum>();
            // AddComponent runs PeopleNum's Awake at once, so this assignment replaces the rival
            // name given there.
            myCar.GetComponent<PeopleNum>().nameStr = UserManager.GetInstance().getName();
            myCar.GetComponent<PeopleNum>().id = 1;
            myCar.AddComponent<SkinController>();
            myCar.GetComponent<CarController>().isMyCar = true;
            myCar.GetComponent<SkinChange>().changeSkin(SkinUI.skins[UserManager.GetInstance().currentSkin]);
            camera.transform.position = myCar.transform.position + new Vector3(-0.525f, 3.74f, 3.295f);
            // ori keeps the camera's start and offset keeps the car's start, both taken after the
            // camera is placed.
            ori = camera.transform.position;
            offset = myCar.transform.position;

            shop = Object.Instantiate((GameObject) Resources.Load("Prefab/Shop"));
            shop.transform.position = MathUtil.randomList(new List<GameObject>(GameObject.FindGameObjectsWithTag("ShopPoint"))).transform.position;
            shop.AddComponent<Shop>();

            showOther = true;
            // The callback runs straight after the view is added, so the 3-second hint timer
            // starts now and fires once.
            createUIAsync("UI_CrazyBus", "GuideUI", _ => Timers.inst.Add(hintTime, 1, hideHint));
            // A repeat count of 0 keeps this poll running every 0.1 seconds until checkShop
            // removes it.
            Timers.inst.Add(0.1f, 0, checkShop);
        }

        void hideHint(object _data)
        {
            showOther = false;
            dispose();
        }

        void checkShop(object _data)
        {
            if (shop.GetComponent<Shop>().colliders.Count == 0)
            {
                return;
            }
            // The timer is removed before anything else, so a car still in the trigger cannot end
            // the guide twice.
            Timers.inst.Remove(checkShop);
            UserManager.GetInstance().endGuide();
            InitGame.isBeginGame = false;
            // Destroy takes effect at the end of the frame, so myCar is still readable when passed
            // to the result screen below.
            Object.Destroy(myCar);
            Object.Destroy(shop);
            UIManager.GetInstance().showGuideResult(new List<GameObject> {myCar}, myCar);
        }
    }
}
