/*
 * Runs the skin selection screen: a looping, virtual carousel of car models where the player can
 * preview, try out through a rewarded ad, buy with coins, or equip a skin. Once the FairyGUI
 * package loads asynchronously, uiComplete wires the list and buttons. From then on every scroll
 * runs DoSpecialEffect, which scales items by their distance from the centre and calls rotateModel
 * to refresh the shared currentIndex, price, title and button state. Each way of leaving the
 * screen (equip, try, buy, close) goes through dispose, which removes the two event listeners the
 * constructor added.
 */
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    public class SkinUI : BaseSprite
    {
        /// <summary>
        /// Display titles indexed by currentIndex; must stay aligned with priceArr, skins and the
        /// UserManager skin records (13 entries each here).
        /// </summary>
        private string[] names =
        {
            "公交车", "一道绿光", "小巴士", "小黄车", "金橙风暴","红白绝配","装甲车","装甲车-暴雪","装甲车-森林","装甲车-沙漠","巨无霸","巨无霸-改","擎天柱",

        };

        /// <summary>
        /// Coin price per skin index, shown on both purchase buttons and checked in btnClickjiesuo;
        /// index 0 costs 0.
        /// </summary>
        private int[] priceArr =  {0, 800, 1200, 1800, 1800, 3000, 4500, 6500, 6500, 6500, 6500, 8500, 8500};

       /// <summary>
       /// Set by skinSuccess when "skin_ready_success" is dispatched; rotateModel uses it (or
       /// running in the Windows editor) to choose between controller states 0/3 and 2/4.
       /// </summary>
       private bool isSkin;
        private GList _list;
        /// <summary>
        /// Index of the skin in the carousel's centre slot, recomputed by rotateModel on every
        /// scroll; all the buttons act on it.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Material folder and file names per skin index, also read by UIManager to dress the login
        /// car, so reordering it changes both screens.
        /// </summary>
        public static string[] skins =
            {"pink", "blue", "green", "yellow", "orange", "red", "car3_d", "car3_g","car3_w","car3_y","car1_y","car1_b" ,"car2_r" };

        public SkinUI()
        {
            
            // These subscriptions must be matched by the removals in dispose, or events dispatched
            // after the screen closes would still reach this instance.
            EventManager.GetInstance.AddEventListener("skin_ready_success",skinSuccess);
            EventManager.GetInstance.AddEventListener("skin_video_success",TestDrive);
            // Asks for the "skin" ad's readiness; the reply arrives through the
            // "skin_ready_success" listener registered just above.
            ADManager.Instance.IsAdReady("skin");
            // mainView exists only after this asynchronous load calls uiComplete, so no handler
            // may touch the UI before then.
            createUIAsync("UI_CrazyBus", "SkinUI", uiComplete);
        }

        /// <summary>
        /// Handler for "skin_video_success" and for the editor shortcut in btnClickshijia: records
        /// the skin in use before the test drive, equips the centred skin and closes the screen.
        /// </summary>
        void TestDrive(object obj)
        {
            // Saved before btnClickjiashi2 overwrites currentSkin, so the previously equipped skin
            // is kept under "currentTry".
            PlayerPrefs.SetInt("currentTry", UserManager.GetInstance().currentSkin);
          
           // Payload for "acquire": the skin index plus a flag, 1 here for a trial and 0 in
           // unlockSkin for a purchase.
           List<int> data=  new List<int>(){currentIndex,1};
            Debug.Log("shijia");
            // Resetting numItems makes the virtual list re-render every item through
            // RenderListItem, so the models reflect the new state before DoSpecialEffect refreshes
            // labels.
            _list.numItems = UserManager.GetInstance().skins.Length;
            DoSpecialEffect();
           btnClickjiashi2();

            EventManager.GetInstance.DispatchEvent("acquire",data);


        }

        /// <summary>
        /// Runs after a successful coin purchase: re-renders the list, refreshes scale and labels,
        /// equips through btnClickjiashi (which closes the screen) and then dispatches "acquire"
        /// with flag 0.
        /// </summary>
        void unlockSkin()
        {
            List<int> data=  new List<int>(){currentIndex,0};
            Debug.Log("解锁：："+currentIndex);
            _list.numItems = UserManager.GetInstance().skins.Length;
            DoSpecialEffect();
            btnClickjiashi();
            
            EventManager.GetInstance.DispatchEvent("acquire",data);
        }

        void skinSuccess(object _data )
       {
           isSkin = true;
       }

        /// <summary>
        /// Called once the package is loaded: binds the close button, coin label, list and buttons,
        /// scrolls so the equipped skin is centred, and attaches four decorative prefab effects.
        /// </summary>
        void uiComplete(object _data)
        {
            mainView.GetChild("closeBtn").onClick.Add(dispose);
            UpdateCoinUI();
            _list = mainView.GetChild("List").asList;
            // Virtual and looping, so only the visible items exist as children and GetChildAt
            // indexes are visible slots, not skin indexes.
            _list.SetVirtualAndLoop();
            _list.itemRenderer = RenderListItem;
            _list.numItems = UserManager.GetInstance().skins.Length;
            // Scaling and label updates run continuously while scrolling; model rotation is only
            // reset once scrolling stops.
            _list.scrollPane.onScroll.Add(DoSpecialEffect);
            _list.scrollPane.onScrollEnd.Add(resetModel);
            // The scroll target is one before the equipped skin because rotateModel treats the
            // second visible child as the centre; e.g. currentSkin 0 with 13 skins gives -1 + 13 =
            // 12, and (12 + 1) % 13 brings currentIndex back to 0.
            int index = UserManager.GetInstance().currentSkin-1;
            if (UserManager.GetInstance().currentSkin-1 < 0)
            {
                index = UserManager.GetInstance().currentSkin - 1 + UserManager.GetInstance().skins.Length;

            }
            mainView.GetChild("btn").asCom.GetChild("n13").asButton.onClick.Add(btnClickshijia);
            mainView.GetChild("btn").asCom.GetChild("n14").asButton.onClick.Add(btnClickshijia);
            // The lambda reads currentIndex when clicked, not when registered, so it always uses
            // the currently centred skin.
            mainView.GetChild("btn").asCom.GetChild("n10").asButton.onClick.Add(()=>btnClickjiesuo(currentIndex));
            mainView.GetChild("btn").asCom.GetChild("n9").onClick.Add(btnClickjiashi);
            mainView.GetChild("btn").asCom.GetChild("n11").onClick.Add(()=>btnClickjiesuo(currentIndex));
            _list.ScrollToView(index);
            // Called directly because ScrollToView here may not raise onScrollEnd, and the centre
            // model must start rotating anyway.
            resetModel();

            // Two copies of each prefab are mirrored by a negative scale axis and hosted in the
            // effect graphs through GoWrapper.
            GameObject light = Object.Instantiate(Resources.Load("Prefab/UIfangkuai")) as GameObject;
            light.transform.localScale = new Vector3(115, -115, 1);
            light.transform.localPosition = new Vector3(47, 107, 0);
            light.transform.localEulerAngles = new Vector3(0, 0, -22.779f);
            mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(light));
            GameObject light1 = Object.Instantiate(Resources.Load("Prefab/UIfangkuai")) as GameObject;
            light1.transform.localScale = new Vector3(-115, 115, 1);
            light1.transform.localPosition = new Vector3(-1, -141, 0);
            light1.transform.localEulerAngles = new Vector3(0, 0, -22.291f);
            mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(light1));
            GameObject effect = Object.Instantiate(Resources.Load("Prefab/shangshenglizi")) as GameObject;
            effect.transform.localScale = new Vector3(115, 115, 115);
            mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect));
            GameObject effect1 = Object.Instantiate(Resources.Load("Prefab/shangshenglizi")) as GameObject;
            effect1.transform.localScale = new Vector3(-115, 115, 115);
            mainView.GetChild("effect4").asGraph.SetNativeObject(new GoWrapper(effect1));
        }

        /// <summary>
        /// Makes only the visible slot at child index 1 (the centre, matching rotateModel's +1)
        /// rotate, and resets every other visible car that has an AutoRotate component.
        /// </summary>
        private void resetModel()
        {
              
            int num = _list.numChildren;
            for (int i = 0; i < num; i++)
            {
                GObject obj = _list.GetChildAt(i);
                if (i != 1)
                    {
                        // Relies on RenderListItem having put a GoWrapper into each item's
                        // "graph"; AutoRotate exists only on cars whose record is marked 999.
                        GoWrapper wrapper = (GoWrapper) obj.asCom.GetChild("graph").displayObject;
                        if (wrapper.wrapTarget.GetComponent<AutoRotate>() != null)
                        {
                            wrapper.wrapTarget.GetComponent<AutoRotate>().resetCar();
                        }
                    }
                else
                {
                    GoWrapper wrapper = (GoWrapper) obj.asCom.GetChild("graph").displayObject;
                    if (wrapper.wrapTarget.GetComponent<AutoRotate>() != null)
                    {
                        wrapper.wrapTarget.GetComponent<AutoRotate>().rotate = true;
                    }
                }
            }
        }   

      
        /// <summary>
        /// Scrolls the centred skin into position and then, depending on the "c1" controller state,
        /// either requests the "skin" ad (state 0) or equips the skin and closes.
        /// </summary>
        private void btnClick(EventContext context)
        {
            Debug.Log("shijian");
            // Same wrap as in uiComplete: currentIndex 0 gives -1, then -1 + skin count targets
            // the last item.
            int index = currentIndex - 1;
            if (index < 0)
            {
                index += UserManager.GetInstance().skins.Length;
            }
            _list.ScrollToView(index);
            Debug.Log(mainView.GetChild("btn").asCom.GetController("c1").selectedIndex);
            if (mainView.GetChild("btn").asCom.GetController("c1").selectedIndex == 0)
            {
                ADManager.Instance.TJCustomEvent("skin"+(currentIndex+1)+ "_video","皮肤界面-视频解锁");
                ADManager.Instance.OpenAd("skin");
               
            }
            else
            {
                UserManager.GetInstance().setCurrentSkin(currentIndex);
                EventManager.GetInstance.DispatchEvent("skinChange");
                dispose();
            }

        }

        /// <summary>
        /// Logs the trial event and opens the "skin" ad; a completed video comes back through the
        /// "skin_video_success" listener into TestDrive.
        /// </summary>
        private void btnClickshijia()
        {
            // The Windows editor has no ad flow, so the trial is run directly there; the ad
            // request below is still made.
            if(Application.platform== RuntimePlatform.WindowsEditor)
            {
                TestDrive(null);
            }
            ADManager.Instance.TJCustomEvent("skin"+(currentIndex+1)+ "_video","皮肤"+(currentIndex +1)+ "-试驾");
            ADManager.Instance.OpenAd("skin");
        }

        /// <summary>
        /// Logs a purchase event for skin numbers 2 to 13, then buys the skin at index if the coin
        /// balance covers priceArr[index].
        /// </summary>
        private void btnClickjiesuo(int index  )
        {
            // Skin numbers are index + 1, so index 0 (price 0) matches no case and logs nothing.
            switch (index+1)
            {
                case 2:
                    ADManager.Instance.TJCustomEvent("skin2_unlock","皮肤2-金币解锁");

                    break;
                case 3:
                    ADManager.Instance.TJCustomEvent("skin3_unlock","皮肤3-金币解锁" );
                    break;
                case 4:
                    ADManager.Instance.TJCustomEvent("skin4_unlock","皮肤4-金币解锁" );
                    break;
                case 5:
                    ADManager.Instance.TJCustomEvent("skin5_unlock","皮肤5-金币解锁" );
                    break;
                case 6:
                    ADManager.Instance.TJCustomEvent("skin6_unlock","皮肤6-金币解锁" );
                    break;
                case 7:
                    ADManager.Instance.TJCustomEvent("skin7_unlock","皮肤7-金币解锁" );
                    break;
                case 8:
                    ADManager.Instance.TJCustomEvent("skin8_unlock","皮肤8-金币解锁" );
                    break;
                case 9:
                    ADManager.Instance.TJCustomEvent("skin9_unlock","皮肤9-金币解锁" );
                    break;
                case 10:
                    ADManager.Instance.TJCustomEvent("skin10_unlock","皮肤10-金币解锁" );
                    break;
                case 11:
                    ADManager.Instance.TJCustomEvent("skin11_unlock","皮肤11-金币解锁" );
                    break;
                case 12:
                    ADManager.Instance.TJCustomEvent("skin12_unlock","皮肤12-金币解锁" );
                    break;
                case 13:
                    ADManager.Instance.TJCustomEvent("skin13_unlock","皮肤13-金币解锁" );
                    break;
                
            }
            // Example: index 1 costs 800; with 1000 coins the skin is unlocked, 800 deducted,
            // equipped, the coin label refreshed to 200, and unlockSkin closes the screen; with
            // 500 coins only the "t0" transition plays.
            if (PlayerPrefs.GetInt("coin") >= priceArr[index])
            {     
                UserManager.GetInstance().unlockSkin(currentIndex);
                UserManager.GetInstance().DeleteCoin(priceArr[index]);
                UserManager.GetInstance().setCurrentSkin(currentIndex);
                UpdateCoinUI();
                unlockSkin();
            }
            else
            {    Debug.Log("金币不足");
                mainView.GetTransition("t0").Play();
            }
        }

        /// <summary>
        /// Equips through UserManager.setCurrentSkin, broadcasts "skinChange" so other screens can
        /// react, then closes.
        /// </summary>
        private void btnClickjiashi()
        {
            UserManager.GetInstance().setCurrentSkin(currentIndex);
            EventManager.GetInstance.DispatchEvent("skinChange");
            dispose();
        }
        
        

        /// <summary>
        /// Same as btnClickjiashi but assigns currentSkin directly instead of calling
        /// setCurrentSkin; used only by TestDrive.
        /// </summary>
        private void btnClickjiashi2()
        {
            UserManager.GetInstance().currentSkin = currentIndex;
            EventManager.GetInstance.DispatchEvent("skinChange");
            dispose();
        }

       private void UpdateCoinUI()
        {
            mainView.GetChild("n33").text = PlayerPrefs.GetInt("coin", 0).ToString();
        }
        

        /// <summary>
        /// Every exit path ends here; the listeners are removed before the base class tears down
        /// the view.
        /// </summary>
        public override void dispose()
        {
            EventManager.GetInstance.RemoveEventListener("skin_ready_success",skinSuccess);
            EventManager.GetInstance.RemoveEventListener("skin_video_success",TestDrive);
            base.dispose();
        }

        /// <summary>
        /// Derives currentIndex from the scroll position and updates the prices, title and the "c1"
        /// controller state for the button area.
        /// </summary>
        private void rotateModel()
        {
           // The centred item is one after the first visible one, wrapped by numItems; e.g. first
           // visible 12 of 13 gives (12 + 1) % 13 = 0.
           currentIndex = (_list.GetFirstChildInView()+1)%_list.numItems;
            GButton button = mainView.GetChild("btn").asCom.GetChild("n10").asButton;
            GButton button2 = mainView.GetChild("btn").asCom.GetChild("n11").asButton;
            button.GetChild("n4").text = priceArr[currentIndex].ToString();
            button2.GetChild("n4").text = priceArr[currentIndex].ToString();
            mainView.GetChild("title").text = names[currentIndex];
            // Skin records are comma-separated; a second field of 999 selects state 1, or 4 when
            // the skin is already equipped.
            if (int.Parse(UserManager.GetInstance().skins[currentIndex].Split(',')[1]) == 999)
            {
                mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 1;
                if (UserManager.GetInstance().currentSkin == currentIndex)
                {
                    mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 4;
                }
            }
            else
            {
                // With the ad ready or in the editor: skins 10 and 12 get state 3 and a sign-in
                // title (day 3 for 10, day 7 for 12); skins 7 to 9 get state 3 and a rank title
                // below level 2; everything else gets state 0.
                if (isSkin || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if ((currentIndex == 10 || currentIndex == 12) )
                    {
                        mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 3;
                        mainView.GetChild("title").text = "第"+(currentIndex == 10?3:7)+"天签到获得";
                    }else if(currentIndex == 7 || currentIndex == 8 || currentIndex == 9)
                    {
                        //判断段位是否大于等于2
                        if(UserManager.GetInstance().getLevel() < 2)
                        {
                            mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 3;
                            mainView.GetChild("title").text = "达到\"逐渐熟练\"段位";
                        }else
                        {
                            mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 0;
                        }
                    }
                    else
                    {
                        mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 0;
                    }
                }
                else
                {
                    // Without a ready ad the same cases map to state 4 for the sign-in and rank
                    // cases, and state 2 otherwise.
                    if (currentIndex == 10 || currentIndex == 12)
                    {
                        mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 4;
                        mainView.GetChild("title").text = "第"+(currentIndex == 10?3:7)+"天签到获得";
                    }else if(currentIndex == 7 || currentIndex == 8 || currentIndex == 9)
                    {
                        //判断段位是否大于等于2
                        if(UserManager.GetInstance().getLevel() < 2)
                        {
                            mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 4;
                            mainView.GetChild("title").text = "达到\"逐渐熟练\"段位";
                        }else
                        {
                            mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 2;
                        }
                    }
                    else
                    {
                        mainView.GetChild("btn").asCom.GetController("c1").selectedIndex = 2;
                    }
                }
            }
            
        }

        /// <summary>
        /// Scales each visible item by how close its centre is to the viewport centre, then
        /// refreshes the labels through rotateModel.
        /// </summary>
        private void DoSpecialEffect()
        {
            // Viewport centre in list content coordinates: the scroll offset plus half the visible
            // width.
            float midX = _list.scrollPane.posX + _list.viewWidth / 2;
            int cnt = _list.numChildren;
            for (int i = 0; i < cnt; i++)
            {
                GObject obj = _list.GetChildAt(i);
                float dist = Mathf.Abs(midX - obj.x - obj.width / 2);

                if (dist > obj.width)
                {   //没有停靠在中间的不进行缩放
                    obj.SetScale(1, 1);
                    continue;
                }

                // Full scale 1.24 when centred, e.g. dist 0 gives 1 + 1 * 0.24 = 1.24, and dist of
                // half the width gives 1 + 0.5 * 0.24 = 1.12; dist beyond one width stays at 1.
                float scale = 1 + (1 - dist / obj.width) * 0.24f;
                obj.SetScale(scale, scale);
            }
            // Runs on every scroll event, so currentIndex and the labels follow the carousel
            // continuously.
            rotateModel();
        }

        /// <summary>
        /// Item renderer for the virtual list: replaces the item's 3D car, picks a prefab by skin
        /// index, applies the skin materials, and adds AutoRotate only for skins marked 999.
        /// </summary>
        private void RenderListItem(int index, GObject item)
        {
            // Items are recycled by the virtual list, so the previous car's display object is
            // disposed before a new one is attached.
            item.asCom.GetChild("graph").asGraph.displayObject.Dispose();
            GameObject car;
            // Index ranges: 0–5 use Car5Skin, 6–9 Car5Skin_g, 10 Car5Skin_y1, 11 Car5Skin_y2, 12
            // Car5Skin_r.
            if (index+1 < 7)
            {
                car = ResLoadManager.getRes("Prefab/Car5Skin");
            }else if (index+1>=7&&index+1<=10)
            {
                car = ResLoadManager.getRes("Prefab/Car5Skin_g");
            }else if (index+1 == 11)
            {
                car = ResLoadManager.getRes("Prefab/Car5Skin_y1");
            }else if (index+1==12)
            {
                car = ResLoadManager.getRes("Prefab/Car5Skin_y2");
            }else if (index+1==13)
            {
                car = ResLoadManager.getRes("Prefab/Car5Skin_r");
            }
            else
            {
                car = null;
            }
            car.transform.localScale = new Vector3(28, 28, 28);
            car.transform.localPosition = new Vector3(0, 0, 1000);
            car.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);
            // Indexes 0–5 have three separate body materials per skin; the others share a single
            // material, handled by changeSkin2.
            if (index + 1 < 7)
            {
                changeSkin(car, index);
            }
            if (index + 1 > 6)
            {
                changeSkin2(car, index);
            }
            
            item.asCom.GetChild("graph").asGraph.SetNativeObject(new GoWrapper(car));
            Debug.Log("---------------------------------->ppp");
            Debug.Log(UserManager.GetInstance().skins[index].Split(',')[1]);
            Debug.Log(index);
            // Skins not marked 999 are painted a second time with the dark 41/255 grey instead of
            // the 168/255 grey.
            if (UserManager.GetInstance().skins[index].Split(',')[1] == "999")
            {
                car.AddComponent<AutoRotate>();
            }
            else
            {
                
                 if (index + 1 < 7)
                {
                    changeSkin(car, index, false);
                }
                if (index + 1 > 6)
                {
                    changeSkin2(car, index, false);
                }
            }
            
        }

        /// <summary>
        /// Loads the Scar01, Zcar01 and Bcar01 materials from the skin's folder onto the three body
        /// parts; Unlock true tints the loaded material 168/255 grey before assigning it, while
        /// false tints each renderer's material 41/255 grey after assigning.
        /// </summary>
        private void changeSkin(GameObject obj, int index, bool Unlock = true)
        {
            if (Unlock)
            {
                Material m1 = Resources.Load<Material>("Material/" + skins[index] + "/Scar01_" + skins[index]);
                m1.SetColor("_Color", new Color(168/255f, 168/255f, 168/255f));
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material = m1;
                m1 = Resources.Load<Material>("Material/" + skins[index] + "/Zcar01_"+skins[index]);
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material = m1;
                m1 = Resources.Load<Material>("Material/" + skins[index] + "/Bcar01_" + skins[index]);
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = m1;
            }
            else
            {
                Material m1 = Resources.Load<Material>("Material/" + skins[index] + "/Scar01_" + skins[index]);
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
                m1 = Resources.Load<Material>("Material/" + skins[index] + "/Zcar01_" + skins[index]);
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
                m1 = Resources.Load<Material>("Material/" + skins[index] + "/Bcar01_" + skins[index]);
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
            }
        }
        
     

        /// <summary>
        /// Single-material variant for indexes 6 and up: the same
        /// "Material/&lt;name&gt;/&lt;name&gt;" material goes on all three body parts, with the
        /// same grey tints as changeSkin.
        /// </summary>
        private void changeSkin2(GameObject obj, int index, bool Unlock = true)
        {
            if (Unlock)
            {
                Material m1 = Resources.Load<Material>("Material/" + skins[index] + "/" + skins[index]);
                m1.SetColor("_Color", new Color(168/255f, 168/255f, 168/255f));
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = m1;
            }
            else
            {
                Material m1 = Resources.Load<Material>("Material/" + skins[index] + "/" + skins[index]);
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("scar/scar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("zcar/zcar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = m1;
                obj.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(41/255.0f,41/255.0f,41/255.0f));
            }
        }
    }
}
