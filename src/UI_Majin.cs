/*
 * AddUIElement_Hook clones the HUD prefab and attaches this component; Init must then hand it a
 * MajinHandler, because OnGUI draws nothing until it has one.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
    /// <summary>
    /// HUD symbol of the majin bargain: shown while it is active, white once its debuffs are gone.
    /// </summary>
    public class UI_Majin : HUDUIElement
    {
        private MajinHandler m_majinHandler;

        public static void AddUIElement_Hook(Transform hudRoot)
        {
            GameObject majinUI = Object.Instantiate(VegetaAssets.MajinUIGO, hudRoot);
            majinUI.name = "UI_Majin";
            majinUI.AddComponent<UI_Majin>();
        }

        public bool Init(MajinHandler majinHandler)
        {
            m_majinHandler = majinHandler;
            return true;
        }

        private void OnGUI()
        {
            if (!m_majinHandler || !m_majinHandler.GetMajinModeActive() || !MainPlugin.ShowInGameUI)
            {
                return;
            }

            Sprite symbol = m_majinHandler.GetMajinDebuffsDisabled() ? VegetaAssets.MajinSymbolWhite : VegetaAssets.MajinSymbol;
            // The box starts at 0.46 across and is 0.08 wide, so its middle sits at 0.5, with both
            // values passed through GetScreenSizeScaled; the sprite is re-chosen on every pass.
            GUI.DrawTexture(new Rect(MainPlugin.GetScreenSizeScaled(new Vector2(0.46f, 0.02f)), MainPlugin.GetScreenSizeScaled(new Vector2(0.08f, 0.08f))), symbol.texture);
        }
    }
}
