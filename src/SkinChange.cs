using Game.CrazyBus.Scripts.UI;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Colours the parts of the car's model "Small" with a skin's materials.
    /// </summary>
    public class SkinChange : MonoBehaviour
    {
        private static readonly string[] parts = {"scar", "zcar", "bcar"};

        /// <summary>
        /// A part each: Scar01_, Zcar01_ and Bcar01_ of the skin; "" picks one of the six basic
        /// skins at random.
        /// </summary>
        public void changeSkin(string skin)
        {
            if (skin == "")
            {
                skin = SkinUI.skins[Random.Range(0, 6)];
            }
            part("scar").material = Resources.Load<Material>("Material/" + skin + "/Scar01_" + skin);
            part("zcar").material = Resources.Load<Material>("Material/" + skin + "/Zcar01_" + skin);
            part("bcar").material = Resources.Load<Material>("Material/" + skin + "/Bcar01_" + skin);
        }

        /// <summary>
        /// One material named after the skin for every part.
        /// </summary>
        public void changeSkin2(string skin)
        {
            foreach (string name in parts)
            {
                part(name).material = Resources.Load<Material>("Material/" + skin + "/" + skin);
            }
        }

        private MeshRenderer part(string name)
        {
            return transform.Find("Small/" + name).GetComponent<MeshRenderer>();
        }
    }
}
