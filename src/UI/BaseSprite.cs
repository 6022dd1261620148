using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// A screen: its view is built into GRoot, then done runs; dispose removes it.
    /// </summary>
    public class BaseSprite
    {
        public GComponent mainView;

        public void createUIAsync(string package, string component, Action<object> done)
        {
            mainView = UIPackage.CreateObject(package, component).asCom;
            GRoot.inst.AddChild(mainView);
            done(null);
        }

        public virtual void dispose()
        {
            mainView.Dispose();
        }

        /// <summary>
        /// Fills the rows rank0 to rank5 with place, name and passengers; the player's row is
        /// marked.
        /// </summary>
        protected void showRank(List<GameObject> list, GameObject myCar)
        {
            for (int i = 0; i < list.Count; i++)
            {
                PeopleNum people = list[i].GetComponent<PeopleNum>();
                mainView.GetChild("rank" + i).text = (i + 1) + " " + people.nameStr + " " + (int) people.num +
                                                     (list[i] == myCar ? " ←" : "");
            }
        }
    }
}
