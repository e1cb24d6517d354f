// Stand-in for the HUD asset's bl_Hud component: only the info the units fill in.
using System;
using UnityEngine;

public class bl_Hud : MonoBehaviour
{
    public bl_HudInfo HudInfo = new bl_HudInfo();

    [Serializable]
    public class bl_HudInfo
    {
        public Transform m_Target;
        public int m_UpgradeNumber;
    }
}
