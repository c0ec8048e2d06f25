/*
 * Routes back and confirm input on the main menu to MainMenu actions, with the action chosen by
 * currentMenu. Each frame Update runs one input chain: joystick button 0 confirms, the shoulder
 * keys switch the discipline choice on menu 4, and Escape, Return or joystick button 2 go back.
 * currentMenu is never written here, so whatever shows a menu has to set it.
 */
using System.IO;
using UnityEngine;

public class MainMenuBack : MonoBehaviour
{
    // 0 = no menu > new game menu
    // 1 = credits menu
    // 2 = load menu
    // 3 = new game menu > name
    // 4 = new game menu > difference mode select
    [HideInInspector]
    public int currentMenu;

    /// <summary>
    /// Fetched from the same GameObject in Awake; every handled input in Update goes through it.
    /// </summary>
    private MainMenu mainMenuScript;

    void Awake()
    {
        mainMenuScript = GetComponent<MainMenu>();
    }

    void Update()
    {
        // The branches form one else-if chain, so a frame handles at most one of them. Joystick
        // button 0 is tested first and wins over shoulder or back keys pressed in the same frame.
        // Every controller branch also requires IsMogaAvailable.
        if (GameManager.GetInstance().IsMogaAvailable() && MogaInput.GetKeyDown("joystick button 0")) // trianlge
        {
            switch (currentMenu)
            {
                case 0:
                    mainMenuScript.newGame();
                    break;

                case 1:
                    mainMenuScript.hideCredits();
                    break;

                case 2:
                    // Continue runs only when a save file exists at the GameManager path;
                    // otherwise the press does nothing.
                    if (File.Exists(GameManager.getSaveFilePath()))
                    {
                        mainMenuScript.continueGame();
                    }
                    break;

                case 3:
                    // Menus 3 and 4 react only while the MainMenu component is disabled; while it
                    // is enabled the press is ignored.
                    if (!mainMenuScript.enabled)
                    {
                        mainMenuScript.startNewGame();
                    }
                    break;

                case 4:
                    if (!mainMenuScript.enabled)
                    {
                        mainMenuScript.loadLevelNewGame();
                    }
                    break;
            }
        }
        else if (GameManager.GetInstance().IsMogaAvailable() && currentMenu == 4 && (MogaInput.GetKeyDown(KeyCode.RightAlt) || MogaInput.GetKeyDown(KeyCode.RightShift))) // L1
        {
            // L1 picks the next choice from the current discipline: none or CrossbowWeapon leads
            // to chooseShadows, Vanish to chooseTraps, and DamageTrap to chooseWeapons. Any other
            // value falls back to chooseShadows.
            if (GameManager.initialDiscipline == ItemManager.ItemName.none)
            {
                mainMenuScript.chooseShadows();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.Vanish)
            {
                mainMenuScript.chooseTraps();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.DamageTrap)
            {
                mainMenuScript.chooseWeapons();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.CrossbowWeapon)
            {
                mainMenuScript.chooseShadows();
            }
            else
            {
                mainMenuScript.chooseShadows();
            }
        }
        else if (GameManager.GetInstance().IsMogaAvailable() && currentMenu == 4 && (MogaInput.GetKeyDown(KeyCode.LeftAlt) || MogaInput.GetKeyDown(KeyCode.LeftShift))) // R1
        {
            // R1 goes the other way: Vanish leads to chooseWeapons, CrossbowWeapon to chooseTraps,
            // and DamageTrap to chooseShadows. None and any other value also give chooseShadows.
            if (GameManager.initialDiscipline == ItemManager.ItemName.none)
            {
                mainMenuScript.chooseShadows();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.Vanish)
            {
                mainMenuScript.chooseWeapons();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.DamageTrap)
            {
                mainMenuScript.chooseShadows();
            }
            else if (GameManager.initialDiscipline == ItemManager.ItemName.CrossbowWeapon)
            {
                mainMenuScript.chooseTraps();
            }
            else
            {
                mainMenuScript.chooseShadows();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) ||
            (GameManager.GetInstance().IsMogaAvailable() && MogaInput.GetKeyDown("joystick button 2"))) // x
        {
            // Escape and Return both count as back here, with or without a controller.
            switch (currentMenu)
            {
                case 0:
                    // Back closes one layer per press. An open prompt closes first, then a
                    // warning, and only when neither is open does menu 0 exit the game.
                    if (mainMenuScript.panelPrompt.CurrentPanel != null)
                    {
                        mainMenuScript.closePanelPrompt();
                    }
                    else if (mainMenuScript.panelWarning.CurrentPanel != null)
                    {
                        mainMenuScript.closePanelWarning();
                    }
                    else
                    {
                        mainMenuScript.exitGame();
                    }
                    break;

                case 1:
                    mainMenuScript.hideCredits();
                    break;

                case 2:
                    if (mainMenuScript.panelPrompt.CurrentPanel != null)
                    {
                        mainMenuScript.closePanelPrompt();
                    }
                    else if (mainMenuScript.panelWarning.CurrentPanel != null)
                    {
                        mainMenuScript.closePanelWarning();
                    }
                    else
                    {
                        // Menu 2 uses the same order, but its last step returns to the main menu
                        // instead of exiting.
                        mainMenuScript.restoreMainMenu();
                    }
                    break;

                case 3:
                    if (!mainMenuScript.enabled)
                    {
                        mainMenuScript.fromNameToMain();
                    }
                    break;

                case 4:
                    if (!mainMenuScript.enabled)
                    {
                        mainMenuScript.fromDisciplineToName();
                    }
                    break;
            }
        }
    }
}
