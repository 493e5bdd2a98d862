/*
 * Each frame, a held left mouse button goes to the first open panel in order (pause menu, shop,
 * inventory), otherwise to the game UI and then the sprite; a handled click starts a short
 * cooldown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class InputManager : MonoBehaviour
{
  
    private int Delay = 0;
	
    void Update()
    {
        if (Delay > 0)
        {
            // Counts 1 up to 9, then wraps to 0, so a handled click skips the next nine frames and
            // a held button doesn't retrigger each frame.
            Delay = (Delay + 1) % 10;
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                if (GlobalVars.PauseMenu.IsOpen())
                {
                    if (GlobalVars.PauseMenu.ManageClick())
                        ++Delay;
                }
                else if (GlobalVars.Shop.IsOpen())
                {
                    if (GlobalVars.Shop.ManageClick())
                        ++Delay;
                }
                else if (GlobalVars.Inventory.IsOpen())
                {
                    if (GlobalVars.Inventory.ManageClick())
                        ++Delay;
                }
                else
                {
                    if (GlobalVars.GameUI.ManageClick())
                        ++Delay;
                    else if (GlobalVars.Sprite.ManageClick())
                        ++Delay;
                }
            }
        }
    }
}
