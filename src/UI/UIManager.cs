/*
 * Lazily created singleton that owns the top-level screens (login, fight, result, guide result)
 * and the 3D car shown on the login screen. Every show method except showFight starts by calling
 * DisposeAll, so at most one of these screens is alive at a time. The fight-related methods
 * forward calls to the current FightUI. changeLoginSkin uses SkinUI.skins to put the equipped
 * skin's material on the login car.
 */
using FairyGUI;
using UnityEngine;
using DG.Tweening;
using Game.CrazyBus.Scripts.UI;
using System.Collections.Generic;

namespace Game.CrazyBus.Scripts.UI
{
public class UIManager
{
    /// <summary>
    /// Created on first GetInstance call and never reset.
    /// </summary>
    static UIManager _instance;

    private LoginUI login;
    
    private FightUI fight;

    private ResultUI result;
    
    private GuideResultUI guideResult;
    
    private GameObject car;
    /// <summary>
    /// Sets FairyGUI's design resolution to 750×1334 once, when the singleton is first created.
    /// </summary>
    public UIManager()
    {
        GRoot.inst.SetContentScaleFactor(750,1334);
    }

    public static UIManager GetInstance()
    {
        if (_instance == null)
            _instance = new UIManager();
        return _instance;
    }

    public LoginUI GetLogin()
    {
        return login;
    }

    /// <summary>
    /// Switches to the login screen; the car created here is replaced immediately by
    /// changeLoginSkin, which also restarts the slide-in.
    /// </summary>
    public void showLogin()
    {
        DisposeAll();
        AudioManager.instance.playBgm1();
        login = new LoginUI();
        car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login")) as GameObject;
        car.transform.position = new Vector3(-0.038f, -0.006f, -5);
        car.transform.eulerAngles = Vector3.zero;
        car.transform.DOMove(new Vector3(-0.038f, -0.006f, -0.039f), 1).onComplete = PlayLoginAni;

        changeLoginSkin();
    }

    /// <summary>
    /// Destroys the current login car and creates the prefab for the equipped skin, then slides it
    /// in from z -5 to about 0 over one second.
    /// </summary>
    public void changeLoginSkin()
    {
        GameObject.Destroy(car);
        // currentSkin 0–5 use "Car5Login", 6–9 "Car5Login 1", 10–11 "Car5Login 2", 12 "Car5Login
        // 3", and any other value falls back to "Car5Login 1".
        if (UserManager.GetInstance().currentSkin + 1 < 7)
        {
            car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login")) as GameObject;
        }else if(UserManager.GetInstance().currentSkin+1 == 7 || UserManager.GetInstance().currentSkin+1 == 8 || UserManager.GetInstance().currentSkin+1 == 9 || UserManager.GetInstance().currentSkin+1 == 10)
        {
            car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login 1")) as GameObject;
        }else if(UserManager.GetInstance().currentSkin+1 == 11 || UserManager.GetInstance().currentSkin+1 == 12)
        {
            car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login 2")) as GameObject;
        }else if (UserManager.GetInstance().currentSkin+1 == 13)
        {
            car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login 3")) as GameObject;
        }
        else
        {
            car = GameObject.Instantiate(Resources.Load("Prefab/Car5Login 1")) as GameObject;
        }

        // The first six skins use a SkinnedMeshRenderer and the per-part Zcar01 material; the rest
        // use a MeshRenderer and the single shared skin material, matching SkinUI's material
        // paths.
        if (UserManager.GetInstance().currentSkin + 1 < 7)
        {
            car.transform.Find("Dummy004/Dummy002/zcar002").GetComponent<SkinnedMeshRenderer>().material =
                Resources.Load<Material>("Material/" + SkinUI.skins[UserManager.GetInstance().currentSkin] + "/Zcar01_" + SkinUI.skins[UserManager.GetInstance().currentSkin]);
        }
        else
        {
            Debug.Log(UserManager.GetInstance().currentSkin + 1);
            car.transform.Find("Dummy004/Dummy002/zcar002").GetComponent<MeshRenderer>().material =
                Resources.Load<Material>("Material/" + SkinUI.skins[UserManager.GetInstance().currentSkin] + "/" + SkinUI.skins[UserManager.GetInstance().currentSkin]);
        }     

        car.transform.position = new Vector3(-0.038f, -0.006f, -5);
        car.transform.eulerAngles = Vector3.zero;
        // When the move completes, PlayLoginAni fires the animator trigger on whatever car is
        // current at that moment.
        car.transform.DOMove(new Vector3(-0.038f, -0.006f, -0.039f), 1).onComplete = PlayLoginAni;
    }

    void PlayLoginAni()
    {
        car.GetComponent<Animator>().SetTrigger("New Trigger");
    }
    
    /// <summary>
    /// The login car is destroyed immediately before the fight screen is created; one of two
    /// background tracks is picked at random with equal odds.
    /// </summary>
    public void showFight()
    {
        GameObject.DestroyImmediate(car);
        DisposeAll();
        if (Random.Range(0f, 1f) >= 0.5f)
        {
            AudioManager.instance.playBgm2();
        }
        else
        {
            AudioManager.instance.playBgm3();
        }
        fight = new FightUI();
    }

    public void showFightWarning()
    {
        if (fight != null)
        {
            fight.showFightWarning();
        }
    }
    
    public void hideFightWarning()
    {
        if (fight != null)
        {
            fight.hideFightWarning();
        }
    }

    public void showCatch(GameObject obj)
    {
        if (fight != null)
        {
            fight.showCatch(obj);
        }
    }

    public void showCopUI(string value,GameObject obj,bool isMy = false)
    {
        if (fight != null)
        {
            fight.showCopUI(value, obj,isMy);
        }
    }
    
    public void hideCopUI()
    {
        if (fight != null)
            fight.hideCopUI();
    }

    /// <summary>
    /// Returns 0 when no fight screen exists.
    /// </summary>
    public int getTime()
    {
        if (fight != null)
        {
            return fight.count;
        }
        return 0;
    }

    public FightUI getFight()
    {
        if (fight != null)
        {
            return fight;
        }
        return null;
    }

    /// <summary>
    /// These forwarders call fight directly, so they need showFight to have run first.
    /// </summary>
    public void addShopValue(GameObject obj,int value = -1)
    {
        fight.addShopValue(obj, value);
    }

    public void showFightShop()
    {
        fight.addShops();
    }

    public void addShop(GameObject obj)
    {
        fight.addShop(obj);
    }
    
    public void addShop50(GameObject obj)
    {
        fight.addShop50(obj);
    }

    public void showFightRank(List<GameObject> list,GameObject mycar)
    {
        fight.showFightRank(list, mycar);
    }

    public void showPeopleAni()
    {
        fight.showPeopleAni();
    }

    /// <summary>
    /// Result screens replace every open screen; the login car is not touched here.
    /// </summary>
    public void showResult(List<GameObject> allCar, GameObject mycar)
    {
        DisposeAll();
        result = new ResultUI(allCar, mycar);
    }
    
    public void showGuideResult(List<GameObject> allCar, GameObject mycar)
    {
        DisposeAll();
        guideResult = new GuideResultUI(allCar, mycar);
    }

    /// <summary>
    /// Disposes each open screen and clears its field, so later null checks in the forwarders see
    /// that it is gone.
    /// </summary>
    public void DisposeAll()
    {
        if (login != null)
        {
            login.dispose();
            login = null;
        }
        if (fight != null)
        {
            fight.dispose();
            fight = null;
        }
        if (result != null)
        {
            result.dispose();
            result = null;
        }
        if (guideResult != null)
        {
            guideResult.dispose();
            guideResult = null;
        }
    }
}
}
