/*
 * Drives a skill tree panel with three disciplines (shadows, traps, weapons), each laid out as
 * four rows of spell buttons assigned in the Inspector. Awake caches each button's UIButton,
 * SpellInfoName and child glow button, and routes every press to parseTouch. showPanel picks a
 * discipline, brings its panel in and calls updateRows, which points the shared current-row arrays
 * at that discipline and tints each button white (owned), grey (row open, not owned) or red (row
 * locked until the row before it is complete). In unlock mode, toggled by the unlock button,
 * glowRows highlights the first incomplete row, and each tap on a grey button spends one Character
 * skill point on that spell, unlocking it once its required points reach zero. glowRows and
 * parseTouch both depend on the arrays, flags and tints that the last updateRows call left behind.
 */
using UnityEngine;

/// <summary>
/// Awake reads the UIPanelManager from this GameObject, and RequireComponent makes Unity add one
/// when this script is attached.
/// </summary>
[RequireComponent(typeof(UIPanelManager))]
public class SkillManager : MonoBehaviour
{

	/// <summary>
	/// Toggles unlock mode, and its tint doubles as the mode indicator: white when off, greyColor
	/// when on. checkUnlockButton hides it when the character has no skill points, and updateRows
	/// hides it when every spell of the shown discipline is owned.
	/// </summary>
	public UIButton unlockButton;
	/// <summary>
	/// Holds the three discipline panels that showPanel brings in by name.
	/// </summary>
	private UIPanelManager panelManager;

	// Internals ----------------------------------------
	private int currentDiscipline;

	// Shadows ------
	public Transform[] shadowsRow1;
	/// <summary>
	/// Filled in Awake from shadowsRow1 in the same index order, so index i of the button, glow and
	/// info arrays refers to the same transform. The same holds for every row of every discipline
	/// below.
	/// </summary>
	private UIButton[] spellButtonShadowRow1;
	/// <summary>
	/// The child button named Glow, shown in unlock mode to mark spells that can still take a
	/// point.
	/// </summary>
	private UIButton[] glowButtonShadowRow1;
	/// <summary>
	/// Supplies the spellName used to look up the Spell and its ownership on Character.
	/// </summary>
	private SpellInfoName[] spellInfoShadowRow1;
	/// <summary>
	/// These three flags describe rows 1–3 of whichever discipline is
	/// showing. updateRows sets them and glowRows reads them. Row 4 has no flag because no row
	/// comes after it.
	/// </summary>
	private bool row1Completed;

	public Transform[] shadowsRow2;
	private UIButton[] spellButtonShadowRow2;
	private UIButton[] glowButtonShadowRow2;
	private SpellInfoName[] spellInfoShadowRow2;
	private bool row2Completed;

	public Transform[] shadowsRow3;
	private UIButton[] spellButtonShadowRow3;
	private UIButton[] glowButtonShadowRow3;
	private SpellInfoName[] spellInfoShadowRow3;
	private bool row3Completed;

	public Transform[] shadowsRow4;
	private UIButton[] spellButtonShadowRow4;
	private UIButton[] glowButtonShadowRow4;
	private SpellInfoName[] spellInfoShadowRow4;
	// Traps ----
	public Transform[] trapsRow1;
	/// <summary>
	/// Traps arrays mirror the shadow layout; updateRows swaps them in when currentDiscipline is 1.
	/// </summary>
	private UIButton[] spellButtonTrapsRow1;
	private UIButton[] glowButtonTrapsRow1;
	private SpellInfoName[] spellInfoTrapsRow1;

	public Transform[] trapsRow2;
	private UIButton[] spellButtonTrapsRow2;
	private UIButton[] glowButtonTrapsRow2;
	private SpellInfoName[] spellInfoTrapsRow2;

	public Transform[] trapsRow3;
	private UIButton[] spellButtonTrapsRow3;
	private UIButton[] glowButtonTrapsRow3;
	private SpellInfoName[] spellInfoTrapsRow3;

	public Transform[] trapsRow4;
	private UIButton[] spellButtonTrapsRow4;
	private UIButton[] glowButtonTrapsRow4;
	private SpellInfoName[] spellInfoTrapsRow4;

	// Weapons ---
	public Transform[] weaponsRow1;
	/// <summary>
	/// Weapons arrays, swapped in by updateRows when currentDiscipline is 2.
	/// </summary>
	private UIButton[] spellButtonWeaponsRow1;
	private UIButton[] glowButtonWeaponsRow1;
	private SpellInfoName[] spellInfoWeaponsRow1;

	public Transform[] weaponsRow2;
	private UIButton[] spellButtonWeaponsRow2;
	private UIButton[] glowButtonWeaponsRow2;
	private SpellInfoName[] spellInfoWeaponsRow2;

	public Transform[] weaponsRow3;
	private UIButton[] spellButtonWeaponsRow3;
	private UIButton[] glowButtonWeaponsRow3;
	private SpellInfoName[] spellInfoWeaponsRow3;

	public Transform[] weaponsRow4;
	private UIButton[] spellButtonWeaponsRow4;
	private UIButton[] glowButtonWeaponsRow4;
	private SpellInfoName[] spellInfoWeaponsRow4;


	/// <summary>
	/// Public so other scripts can read it, but in this class it is changed only through
	/// switchUnlockMode, which keeps the button tint and glows in step with it.
	/// </summary>
	[HideInInspector]
	public bool unlockMode;

	// Currently discipline's Arrays of information:
	private UIButton[] spellButtonRow1;
	/// <summary>
	/// These hold references to one discipline's cached arrays, not copies. updateRows reassigns
	/// them on every call, so writing through them changes that discipline's arrays.
	/// </summary>
	private UIButton[] spellButtonRow2;
	private UIButton[] spellButtonRow3;
	private UIButton[] spellButtonRow4;

	private SpellInfoName[] spellInfoRow1;
	private SpellInfoName[] spellInfoRow2;
	private SpellInfoName[] spellInfoRow3;
	private SpellInfoName[] spellInfoRow4;

	/// <summary>
	/// Glow buttons of the shown discipline, index-aligned with spellButtonRow and spellInfoRow of
	/// the same row.
	/// </summary>
	private UIButton[] glowButtonRow1;
	private UIButton[] glowButtonRow2;
	private UIButton[] glowButtonRow3;
	private UIButton[] glowButtonRow4;

	/// <summary>
	/// Counts owned spells only in rows that are open, so an owned spell in a locked row is not
	/// counted. It is compared with totalSpellsCount to decide whether the unlock button stays
	/// visible.
	/// </summary>
	private int totalSpellsUnlocked;
	private int totalSpellsCount;

	/// <summary>
	/// Lengths of the shown discipline's rows, which glowRows uses as loop bounds. They stay 0
	/// until the first updateRows, so glowRows does nothing before a panel has been shown.
	/// </summary>
	private int totalRow1;
	private int totalRow2;
	private int totalRow3;
	private int totalRow4;

	/// <summary>
	/// Tint for open but unowned spells and for the unlock button in unlock mode. parseTouch tests
	/// btn.Color against this exact value, so the tint and the test must stay the same color.
	/// </summary>
	private Color greyColor = new Color(0.0f, 0.313f, 0.313f, 1.0f);


	/// <summary>
	/// Caches components for all 12 rows once, so later calls only swap array references instead of
	/// searching the hierarchy again.
	/// </summary>
	void Awake()
	{
		panelManager = GetComponent<UIPanelManager>();

		unlockButton.AddInputDelegate(parseUnlockButton);

		int length;

		// SHADOWS *********************************************************
		// Row 1 ***********************************************************
		length = shadowsRow1.Length;
		// Arrays are sized from the Inspector list, so an empty row gives zero-length arrays and a
		// loop with no passes.
		spellButtonShadowRow1 = new UIButton[length];
		spellInfoShadowRow1 = new SpellInfoName[length];
		glowButtonShadowRow1 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			// Each transform in a row needs a UIButton and a SpellInfoName and a direct child
			// named Glow with a UIButton. If the Glow child is missing, FindChild returns null and
			// the GetComponent call on it throws.
			spellButtonShadowRow1[i] = shadowsRow1[i].GetComponent<UIButton>();
			// All spell buttons share one handler. parseTouch tells them apart by reading
			// components off ptr.targetObj, not by index.
			spellButtonShadowRow1[i].AddInputDelegate(parseTouch);
			spellInfoShadowRow1[i] = shadowsRow1[i].GetComponent<SpellInfoName>();
			glowButtonShadowRow1[i] = shadowsRow1[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 2 ***********************************************************
		length = shadowsRow2.Length;
		spellButtonShadowRow2 = new UIButton[length];
		spellInfoShadowRow2 = new SpellInfoName[length];
		glowButtonShadowRow2 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonShadowRow2[i] = shadowsRow2[i].GetComponent<UIButton>();
			spellButtonShadowRow2[i].AddInputDelegate(parseTouch);
			spellInfoShadowRow2[i] = shadowsRow2[i].GetComponent<SpellInfoName>();
			glowButtonShadowRow2[i] = shadowsRow2[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 3 ***********************************************************
		length = shadowsRow3.Length;
		spellButtonShadowRow3 = new UIButton[length];
		spellInfoShadowRow3 = new SpellInfoName[length];
		glowButtonShadowRow3 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonShadowRow3[i] = shadowsRow3[i].GetComponent<UIButton>();
			spellButtonShadowRow3[i].AddInputDelegate(parseTouch);
			spellInfoShadowRow3[i] = shadowsRow3[i].GetComponent<SpellInfoName>();
			glowButtonShadowRow3[i] = shadowsRow3[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 4 ***********************************************************
		length = shadowsRow4.Length;
		spellButtonShadowRow4 = new UIButton[length];
		spellInfoShadowRow4 = new SpellInfoName[length];
		glowButtonShadowRow4 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonShadowRow4[i] = shadowsRow4[i].GetComponent<UIButton>();
			spellButtonShadowRow4[i].AddInputDelegate(parseTouch);
			spellInfoShadowRow4[i] = shadowsRow4[i].GetComponent<SpellInfoName>();
			glowButtonShadowRow4[i] = shadowsRow4[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// TRAPS ***********************
		// Row 1 ***********************************************************
		length = trapsRow1.Length;
		// Same caching as the shadow rows, for the traps discipline.
		spellButtonTrapsRow1 = new UIButton[length];
		spellInfoTrapsRow1 = new SpellInfoName[length];
		glowButtonTrapsRow1 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonTrapsRow1[i] = trapsRow1[i].GetComponent<UIButton>();
			spellButtonTrapsRow1[i].AddInputDelegate(parseTouch);
			spellInfoTrapsRow1[i] = trapsRow1[i].GetComponent<SpellInfoName>();
			glowButtonTrapsRow1[i] = trapsRow1[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 2 ***********************************************************
		length = trapsRow2.Length;
		spellButtonTrapsRow2 = new UIButton[length];
		spellInfoTrapsRow2 = new SpellInfoName[length];
		glowButtonTrapsRow2 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonTrapsRow2[i] = trapsRow2[i].GetComponent<UIButton>();
			spellButtonTrapsRow2[i].AddInputDelegate(parseTouch);
			spellInfoTrapsRow2[i] = trapsRow2[i].GetComponent<SpellInfoName>();
			glowButtonTrapsRow2[i] = trapsRow2[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 3 ***********************************************************
		length = trapsRow3.Length;
		spellButtonTrapsRow3 = new UIButton[length];
		spellInfoTrapsRow3 = new SpellInfoName[length];
		glowButtonTrapsRow3 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonTrapsRow3[i] = trapsRow3[i].GetComponent<UIButton>();
			spellButtonTrapsRow3[i].AddInputDelegate(parseTouch);
			spellInfoTrapsRow3[i] = trapsRow3[i].GetComponent<SpellInfoName>();
			glowButtonTrapsRow3[i] = trapsRow3[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 4 ***********************************************************
		length = trapsRow4.Length;
		spellButtonTrapsRow4 = new UIButton[length];
		spellInfoTrapsRow4 = new SpellInfoName[length];
		glowButtonTrapsRow4 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonTrapsRow4[i] = trapsRow4[i].GetComponent<UIButton>();
			spellButtonTrapsRow4[i].AddInputDelegate(parseTouch);
			spellInfoTrapsRow4[i] = trapsRow4[i].GetComponent<SpellInfoName>();
			glowButtonTrapsRow4[i] = trapsRow4[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// WEAPONS *********************
		// Row 1 ***********************************************************
		length = weaponsRow1.Length;
		// Same caching again, for the weapons discipline.
		spellButtonWeaponsRow1 = new UIButton[length];
		spellInfoWeaponsRow1 = new SpellInfoName[length];
		glowButtonWeaponsRow1 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonWeaponsRow1[i] = weaponsRow1[i].GetComponent<UIButton>();
			spellButtonWeaponsRow1[i].AddInputDelegate(parseTouch);
			spellInfoWeaponsRow1[i] = weaponsRow1[i].GetComponent<SpellInfoName>();
			glowButtonWeaponsRow1[i] = weaponsRow1[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 2 ***********************************************************
		length = weaponsRow2.Length;
		spellButtonWeaponsRow2 = new UIButton[length];
		spellInfoWeaponsRow2 = new SpellInfoName[length];
		glowButtonWeaponsRow2 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonWeaponsRow2[i] = weaponsRow2[i].GetComponent<UIButton>();
			spellButtonWeaponsRow2[i].AddInputDelegate(parseTouch);
			spellInfoWeaponsRow2[i] = weaponsRow2[i].GetComponent<SpellInfoName>();
			glowButtonWeaponsRow2[i] = weaponsRow2[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 3 ***********************************************************
		length = weaponsRow3.Length;
		spellButtonWeaponsRow3 = new UIButton[length];
		spellInfoWeaponsRow3 = new SpellInfoName[length];
		glowButtonWeaponsRow3 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonWeaponsRow3[i] = weaponsRow3[i].GetComponent<UIButton>();
			spellButtonWeaponsRow3[i].AddInputDelegate(parseTouch);
			spellInfoWeaponsRow3[i] = weaponsRow3[i].GetComponent<SpellInfoName>();
			glowButtonWeaponsRow3[i] = weaponsRow3[i].FindChild("Glow").GetComponent<UIButton>();
		}

		// Row 4 ***********************************************************
		length = weaponsRow4.Length;
		spellButtonWeaponsRow4 = new UIButton[length];
		spellInfoWeaponsRow4 = new SpellInfoName[length];
		glowButtonWeaponsRow4 = new UIButton[length];

		for(int i = 0; i < length; i++)
		{
			spellButtonWeaponsRow4[i] = weaponsRow4[i].GetComponent<UIButton>();
			spellButtonWeaponsRow4[i].AddInputDelegate(parseTouch);
			spellInfoWeaponsRow4[i] = weaponsRow4[i].GetComponent<SpellInfoName>();
			glowButtonWeaponsRow4[i] = weaponsRow4[i].FindChild("Glow").GetComponent<UIButton>();
		}
	}

	/// <summary>
	/// Toggles unlockMode and updates the unlock button tint and the row glows to match. Callers
	/// inside the class pass false: parseTouch after the last point is spent, and dismissPanel.
	/// </summary>
	public void switchUnlockMode(bool _playClick)
	{
		if(_playClick)
			GameManager.playerScript.effectManagerScript.playClickSFX();

		if(unlockMode)
		{
			unlockMode = false;

			// Back to white. glowRows(false) hides every glow and keeps only the numbers of
			// part-paid spells.
			unlockButton.SetColor(Color.white);

			glowRows(false);
		}
		else
		{
			unlockMode = true;
			// In unlock mode the button is tinted grey and the first open row is highlighted.
			unlockButton.SetColor(greyColor);

			glowRows(true);
		}
	}

	/// <summary>
	/// Acts only on the PRESS event, so one tap toggles once. Input is ignored while the player is
	/// dead.
	/// </summary>
	private void parseUnlockButton(ref POINTER_INFO ptr)
	{
		if(GameManager.playerScript.playerState == PlayerMain.state.death)
			return;
		
		// On initial tap
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			switchUnlockMode(true);
	}

	/// <summary>
	/// Looks only at the skill point count. Whether any spells remain is handled by updateRows.
	/// </summary>
	private void checkUnlockButton()
	{
		if(Character.GetInstance().skillPoints > 0)
			unlockButton.Hide(false);
		else
			unlockButton.Hide(true);
	}

	/// <summary>
	/// Handles presses on every spell button. Outside unlock mode, or on a white button, a tap only
	/// shows the spell's description. In unlock mode a red button plays the error sound and opens
	/// popup 20, and a grey button takes one skill point.
	/// </summary>
	private void parseTouch(ref POINTER_INFO ptr)
	{
		if(GameManager.playerScript.playerState == PlayerMain.state.death)
			return;

		// On initial tap
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			SpellInfoName spellInfo = ptr.targetObj.transform.GetComponent<SpellInfoName>();
			UIButton btn = ptr.targetObj.transform.GetComponent<UIButton>();
			
			// A target with no UIButton gets the error sound and no further handling.
			if(btn == null)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				return;
			}

			if(!unlockMode)
			{
				// Direct text
				GameManager.playerScript.effectManagerScript.playClickSFX();
				updateDesc(spellInfo.spellName);
				return;
			}

			// Unlock mode // --------------------------------------
			if(Character.GetInstance().skillPoints <= 0)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				return;
			}
			else
			{
				// Red is set by updateRows on rows whose previous row is incomplete, so no point
				// can be spent there.
				if(btn.Color == Color.red)
				{
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
					GameManager.playerScript.pauseMenuScript.showPopup(20, null);
					return;
				}

				// Grey marks a spell in an open row that the character does not own yet.
				if(btn.Color == greyColor)
				{
					// Get the spell
					Spell spell = Character.GetInstance().getSpellByName(spellInfo.spellName);

					// Each tap spends exactly one point. Example: a spell needing 3 with 2 skill
					// points on hand. The first tap leaves 2 needed and 1 point; the second leaves
					// 1 needed and 0 points, so the spell stays pending and its button reads 1.
					spell.pointsRequiredToUnlock--;

					// Take away a skill point
					Character.GetInstance().skillPoints --;

					// Hide the skill points icon when none are left
					if(Character.GetInstance().skillPoints <= 0)
						GameManager.playerScript.playerLevelUpIcon.Hide(true);

					// The pause menu count is refreshed, and checkUnlockButton hides the unlock
					// button once the last point is gone.
					GameManager.playerScript.pauseMenuScript.setSkillPoints();
					checkUnlockButton();

					// If all skill points have gone - unlock the spell
					if(spell.pointsRequiredToUnlock <= 0)
					{
						// Remove from the pending spells
						Character.GetInstance().delPendingSpell((int) spell.itemName);

						// Plays a click before the unlock sound that follows.
						GameManager.playerScript.effectManagerScript.playClickSFX();

						// Stores the count as exactly 0 even if it had dropped below zero.
						spell.pointsRequiredToUnlock = 0;
						Character.GetInstance().addItemByName(spell.itemName, ItemManager.ItemType.Spell);
						updateDesc(spell.itemName);
						GameManager.playerScript.effectManagerScript.playInterfaceSFX(30);
						// Order matters: the item is added before updateRows below re-tints the
						// rows. A row completed here then opens the next row, and glowRows(true)
						// can highlight it.
						GameManager.playerScript.pauseMenuScript.updateSkills();

						// Update booleans etc
						updateRows();

						// Quality of life - if player has more skill points, re-glow
						if(Character.GetInstance().skillPoints > 0)
							glowRows(true);
						// Turn unlock off
						else
							switchUnlockMode(false);
					}
					else
					{
						// Decrease the skill points left required to unlock spell, and re-add it to the Character's pendingspells
						Character.GetInstance().addPendingSpell((int) spell.itemName, spell.pointsRequiredToUnlock);

						// The spell is stored back as pending with its remaining count, so
						// progress survives leaving the panel.
						GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);

						// Re-update button number
						setSpriteText(btn, spell.pointsRequiredToUnlock);
					}

					// If the player is out of skill points, refresh the glow rows - and remove the grey
					if(Character.GetInstance().skillPoints <= 0)
						glowRows(false);
				}
				else
				{
					// Direct text
					GameManager.playerScript.effectManagerScript.playClickSFX();
					// An owned (white) spell tapped in unlock mode only shows its description.
					updateDesc(spellInfo.spellName);
				}
			}
		}
	}

	/// <summary>
	/// Looks the spell up on Character by name and passes it to the pause menu. A name with no
	/// Spell does nothing.
	/// </summary>
	public void updateDesc(ItemManager.ItemName _name)
	{
		// Get the spell
		Spell spell = Character.GetInstance().getSpellByName(_name);

		if(spell != null)
		{
			GameManager.playerScript.pauseMenuScript.updateSkillDesc(spell);
		}
	}



	/// <summary>
	/// 0 is shadows, 1 is traps and 2 is weapons. Any other value brings in no panel, and
	/// updateRows keeps the previous discipline's arrays. DismissImmediate runs before BringIn so
	/// only one discipline panel is open, and updateRows runs last to tint the rows now shown.
	/// </summary>
	public void showPanel(int _panel)
	{
		currentDiscipline = _panel;

		checkUnlockButton();

		panelManager.DismissImmediate();

		// Shadows
		if(_panel == 0)
			panelManager.BringIn("Panel Skill Shadows");

		// Traps
		else if(_panel == 1)
			panelManager.BringIn("Panel Skill Traps");

		// Weapons
		else if(_panel == 2)
			panelManager.BringIn("Panel Skill Weapons");


		updateRows();
	}

	/// <summary>
	/// 0 clears the label, 1 shows it in white, and larger (or negative) values show in
	/// GameManager.talkingColor. Callers pass 0 to mean no number, so a spell needing 0 points
	/// never shows a label.
	/// </summary>
	private void setSpriteText(UIButton _button, int _amount)
	{
		// Reset
		if(_amount == 0)
		{
			_button.spriteText.SetColor(Color.white);
			_button.Text = string.Empty;
		}
		// Number 1 - daft no?
		else if(_amount == 1)
		{
			_button.spriteText.SetColor(Color.white);
			_button.Text = _amount.ToString();
		}
		// More than one
		else
		{
			_button.spriteText.SetColor(GameManager.talkingColor);
			_button.Text = _amount.ToString();
		}
	}

	/// <summary>
	/// Works spell by spell only on the first row that is not complete (row 4 once rows 1 to 3
	/// are). With _enable true, owned spells lose their glow and label, and the rest glow and show
	/// their full required count. With false, glows are hidden and only part-paid spells keep a
	/// number. Every other row has its glows hidden and labels cleared. It reads the row flags and
	/// arrays, so it must follow updateRows for the discipline shown.
	/// </summary>
	public void glowRows(bool _enable)
	{
		if(!row1Completed)
		{
			for(int i = 0; i < totalRow1; i++)
			{
				// Get the spell
				Spell spell = Character.GetInstance().getSpellByName(spellInfoRow1[i].spellName);
				
				// Enable glow
				if(_enable)
				{
					// if I have the spell
					if(Character.GetInstance().iveThisSpellByName(spellInfoRow1[i].spellName))
					{
						glowButtonRow1[i].Hide(true);
						setSpriteText(spellButtonRow1[i], 0);
					}
					else
					{
						// Every unowned spell in the open row glows, whether or not points were
						// already put into it.
						glowButtonRow1[i].Hide(false);

						if(_enable)
							setSpriteText(spellButtonRow1[i], spell.pointsRequiredToUnlock);
						else
						{
							if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
								setSpriteText(spellButtonRow1[i], spell.pointsRequiredToUnlock);
							else
								setSpriteText(spellButtonRow1[i], 0);
						}
					}
				}
				// Disable glow
				else
				{
					glowButtonRow1[i].Hide(true);

					// Example with a max of 3: a required count of 3 (nothing spent) clears the
					// label, 2 shows in talkingColor, and 1 shows in white.
					if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow1[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow1[i], 0);
				}
			}
		}
		else
		{
			// A completed row has nothing left to spend on, so all its glows and labels are
			// cleared.
			for(int i = 0; i < totalRow1; i++)
			{
				glowButtonRow1[i].Hide(true);
				setSpriteText(spellButtonRow1[i], 0);
			}
		}

		// Row 2 is handled only when row 1 is complete and row 2 is not. A locked row 2, or one
		// already complete, falls to the else branch and is cleared.
		if(row1Completed && !row2Completed)
		{
			for(int i = 0; i < totalRow2; i++)
			{
				// Get the spell
				Spell spell = Character.GetInstance().getSpellByName(spellInfoRow2[i].spellName);
				
				// Enable glow
				if(_enable)
				{
					// if I have the spell
					if(Character.GetInstance().iveThisSpellByName(spellInfoRow2[i].spellName))
					{
						glowButtonRow2[i].Hide(true);
						setSpriteText(spellButtonRow2[i], 0);
					}
					else
					{
						glowButtonRow2[i].Hide(false);

						if(_enable)
							setSpriteText(spellButtonRow2[i], spell.pointsRequiredToUnlock);
						else
						{
							if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
								setSpriteText(spellButtonRow2[i], spell.pointsRequiredToUnlock);
							else
								setSpriteText(spellButtonRow2[i], 0);
						}
					}
				}
				// Disable glow
				else
				{
					glowButtonRow2[i].Hide(true);

					if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow2[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow2[i], 0);
				}
			}
		}
		else
		{
			for(int i = 0; i < totalRow2; i++)
			{
				glowButtonRow2[i].Hide(true);
				setSpriteText(spellButtonRow2[i], 0);
			}
		}

		// Row 3 is open for glows only when rows 1 and 2 are both complete.
		if(row1Completed && row2Completed && !row3Completed)
		{
			for(int i = 0; i < totalRow3; i++)
			{
				// Get the spell
				Spell spell = Character.GetInstance().getSpellByName(spellInfoRow3[i].spellName);
				
				// Enable glow
				if(_enable)
				{
					// if I have the spell
					if(Character.GetInstance().iveThisSpellByName(spellInfoRow3[i].spellName))
					{
						glowButtonRow3[i].Hide(true);
						setSpriteText(spellButtonRow3[i], 0);
					}
					else
					{
						glowButtonRow3[i].Hide(false);

						if(_enable)
							setSpriteText(spellButtonRow3[i], spell.pointsRequiredToUnlock);
						else
						{
							if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
								setSpriteText(spellButtonRow3[i], spell.pointsRequiredToUnlock);
							else
								setSpriteText(spellButtonRow3[i], 0);
						}
					}
				}
				// Disable glow
				else
				{
					glowButtonRow3[i].Hide(true);

					if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow3[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow3[i], 0);
				}
			}
		}
		else
		{
			for(int i = 0; i < totalRow3; i++)
			{
				glowButtonRow3[i].Hide(true);
				setSpriteText(spellButtonRow3[i], 0);
			}
		}
		
		// Row 4 has no flag of its own, so it is handled whenever rows 1 to 3 are complete, even
		// if all of it is owned.
		if(row1Completed && row2Completed && row3Completed)
		{
			for(int i = 0; i < totalRow4; i++)
			{
				// Get the spell
				Spell spell = Character.GetInstance().getSpellByName(spellInfoRow4[i].spellName);
				
				// Enable glow
				if(_enable)
				{
					// if I have the spell
					if(Character.GetInstance().iveThisSpellByName(spellInfoRow4[i].spellName))
					{
						glowButtonRow4[i].Hide(true);
						setSpriteText(spellButtonRow4[i], 0);
					}
					else
					{
						glowButtonRow4[i].Hide(false);

						if(_enable)
							setSpriteText(spellButtonRow4[i], spell.pointsRequiredToUnlock);
						else
						{
							if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
								setSpriteText(spellButtonRow4[i], spell.pointsRequiredToUnlock);
							else
								setSpriteText(spellButtonRow4[i], 0);
						}
					}
				}
				// Disable glow
				else
				{
					glowButtonRow4[i].Hide(true);

					if(spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow4[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow4[i], 0);
				}
			}
		}
		else
		{
			for(int i = 0; i < totalRow4; i++)
			{
				glowButtonRow4[i].Hide(true);
				setSpriteText(spellButtonRow4[i], 0);
			}
		}
	}

	/// <summary>
	/// Points the shared current-row arrays at currentDiscipline's cached arrays, then walks rows 1
	/// to 4 in order, tinting and counting. The order is needed because each row's state depends on
	/// the completion flag computed for the row before it.
	/// </summary>
	public void updateRows()
	{
		int i;

		// Iterate each row setting totals
		int countsRow1 = 0;
		int countsRow2 = 0;
		int countsRow3 = 0;

		// Set to false
		row1Completed = false;
		row2Completed = false;
		row3Completed = false;

		totalSpellsUnlocked = 0;

		// Each branch swaps references only. Nothing is copied, so switching disciplines costs the
		// same at any row size.
		if(currentDiscipline == 0)
		{
			totalRow1 = spellInfoShadowRow1.Length;
			totalRow2 = spellInfoShadowRow2.Length;
			totalRow3 = spellInfoShadowRow3.Length;
			totalRow4 = spellInfoShadowRow4.Length;

			spellButtonRow1 = spellButtonShadowRow1;
			spellButtonRow2 = spellButtonShadowRow2;
			spellButtonRow3 = spellButtonShadowRow3;
			spellButtonRow4 = spellButtonShadowRow4;

			spellInfoRow1 = spellInfoShadowRow1;
			spellInfoRow2 = spellInfoShadowRow2;
			spellInfoRow3 = spellInfoShadowRow3;
			spellInfoRow4 = spellInfoShadowRow4;

			glowButtonRow1 = glowButtonShadowRow1;
			glowButtonRow2 = glowButtonShadowRow2;
			glowButtonRow3 = glowButtonShadowRow3;
			glowButtonRow4 = glowButtonShadowRow4;

		}
		// Traps
		else if(currentDiscipline == 1)
		{
			totalRow1 = spellInfoTrapsRow1.Length;
			totalRow2 = spellInfoTrapsRow2.Length;
			totalRow3 = spellInfoTrapsRow3.Length;
			totalRow4 = spellInfoTrapsRow4.Length;
			
			spellButtonRow1 = spellButtonTrapsRow1;
			spellButtonRow2 = spellButtonTrapsRow2;
			spellButtonRow3 = spellButtonTrapsRow3;
			spellButtonRow4 = spellButtonTrapsRow4;
			
			spellInfoRow1 = spellInfoTrapsRow1;
			spellInfoRow2 = spellInfoTrapsRow2;
			spellInfoRow3 = spellInfoTrapsRow3;
			spellInfoRow4 = spellInfoTrapsRow4;
			
			glowButtonRow1 = glowButtonTrapsRow1;
			glowButtonRow2 = glowButtonTrapsRow2;
			glowButtonRow3 = glowButtonTrapsRow3;
			glowButtonRow4 = glowButtonTrapsRow4;
		}
		// Weapons
		else if(currentDiscipline == 2)
		{
			totalRow1 = spellInfoWeaponsRow1.Length;
			totalRow2 = spellInfoWeaponsRow2.Length;
			totalRow3 = spellInfoWeaponsRow3.Length;
			totalRow4 = spellInfoWeaponsRow4.Length;
			
			spellButtonRow1 = spellButtonWeaponsRow1;
			spellButtonRow2 = spellButtonWeaponsRow2;
			spellButtonRow3 = spellButtonWeaponsRow3;
			spellButtonRow4 = spellButtonWeaponsRow4;
			
			spellInfoRow1 = spellInfoWeaponsRow1;
			spellInfoRow2 = spellInfoWeaponsRow2;
			spellInfoRow3 = spellInfoWeaponsRow3;
			spellInfoRow4 = spellInfoWeaponsRow4;
			
			glowButtonRow1 = glowButtonWeaponsRow1;
			glowButtonRow2 = glowButtonWeaponsRow2;
			glowButtonRow3 = glowButtonWeaponsRow3;
			glowButtonRow4 = glowButtonWeaponsRow4;
		}

		// Sum of the four row lengths, compared at the end with totalSpellsUnlocked.
		totalSpellsCount = totalRow1 + totalRow2 + totalRow3 + totalRow4;

		for(i = 0; i < totalRow1; i++)
		{
			// Check if I have it if so it's white
			if(Character.GetInstance().iveThisSpellByName(spellInfoRow1[i].spellName))
			{
				// Refresh sprite text - we only provide them for the unlockMode
				setSpriteText(spellButtonRow1[i], 0);

				spellButtonRow1[i].SetColor(Color.white);
				// Row 1 is always open. An empty row has a total of 0, so the count check below
				// marks it complete and opens the next row.
				countsRow1 ++;
				totalSpellsUnlocked ++;
			}
			// If not it is GREY!
			else
			{
				spellButtonRow1[i].SetColor(greyColor);

				Spell spell = Character.GetInstance().getSpellByName(spellInfoRow1[i].spellName);

				// A spell with a label is part-paid: more than 0 but fewer than its max points
				// still required. Untouched spells and missing Spell lookups get a blank label.
				if(spell != null && spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
					setSpriteText(spellButtonRow1[i], spell.pointsRequiredToUnlock);
				else
					setSpriteText(spellButtonRow1[i], 0);
			}
		}

		// Compare if all the rows spells were unlocked
		if(countsRow1 == totalRow1)
			row1Completed = true;
		else
			row1Completed = false;







		// countsRow2 grows only while row 1 is complete. A locked row 2 with any spells is
		// therefore never complete, which in turn locks rows 3 and 4.
		for(i = 0; i < totalRow2; i++)
		{
			// Only if the previous has been completed, cos we test this first and then judge all the rest after!!
			if(row1Completed)
			{
				// Check if I have it if so it's white
				if(Character.GetInstance().iveThisSpellByName(spellInfoRow2[i].spellName))
				{
					setSpriteText(spellButtonRow2[i], 0);

					spellButtonRow2[i].SetColor(Color.white);
					countsRow2 ++;
					totalSpellsUnlocked ++;
				}
				// If not it is GREY!
				else
				{
					spellButtonRow2[i].SetColor(greyColor);

					Spell spell = Character.GetInstance().getSpellByName(spellInfoRow2[i].spellName);
					
					if(spell != null && spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow2[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow2[i], 0);
				}
			}
			// If not it is RED!
			else
			{
				// Cannot show how many points required to unlock cos shadow row 2's base spell hasn't been unlocked yet!
				setSpriteText(spellButtonRow2[i], 0);

				// Red is the tint that parseTouch rejects with popup 20.
				spellButtonRow2[i].SetColor(Color.red);
			}
		}
		
		// Compare if all the rows spells were unlocked
		if(countsRow2 == totalRow2)
			row2Completed = true;
		else
			row2Completed = false;






		// Row 3 opens only when row 2 is complete, and row 2 can only be complete once row 1 is.
		for(i = 0; i < totalRow3; i++)
		{
			// Only if the previous has been completed, cos we test this first and then judge all the rest after!!
			if(row2Completed)
			{
				// Check if I have it if so it's white
				if(Character.GetInstance().iveThisSpellByName(spellInfoRow3[i].spellName))
				{
					setSpriteText(spellButtonRow3[i], 0);

					spellButtonRow3[i].SetColor(Color.white);
					countsRow3 ++;
					totalSpellsUnlocked ++;
				}
				// If not it is GREY!
				else
				{
					spellButtonRow3[i].SetColor(greyColor);

					Spell spell = Character.GetInstance().getSpellByName(spellInfoRow3[i].spellName);
					
					if(spell != null && spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow3[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow3[i], 0);
				}
			}
			// If not it is RED!
			else
			{
				// Cannot show how many points required to unlock cos shadow row 3's base spell hasn't been unlocked yet!
				setSpriteText(spellButtonRow3[i], 0);

				spellButtonRow3[i].SetColor(Color.red);
			}
		}
		
		// Compare if all the rows spells were unlocked
		if(countsRow3 == totalRow3)
			row3Completed = true;
		else
			row3Completed = false;








		// Row 4 feeds only totalSpellsUnlocked, since no row depends on it.
		for(i = 0; i < totalRow4; i++)
		{
			// Only if the previous has been completed, cos we test this first and then judge all the rest after!!
			if(row3Completed)
			{
				// Check if I have it if so it's white
				if(Character.GetInstance().iveThisSpellByName(spellInfoRow4[i].spellName))
				{
					setSpriteText(spellButtonRow4[i], 0);

					spellButtonRow4[i].SetColor(Color.white);
					totalSpellsUnlocked ++;
				}
				// If not it is GREY!
				else
				{
					spellButtonRow4[i].SetColor(greyColor);

					Spell spell = Character.GetInstance().getSpellByName(spellInfoRow4[i].spellName);
					
					if(spell != null && spell.pointsRequiredToUnlock > 0 && spell.pointsRequiredToUnlock < spell.maxPointsRequiredToUnlock)
						setSpriteText(spellButtonRow4[i], spell.pointsRequiredToUnlock);
					else
						setSpriteText(spellButtonRow4[i], 0);
				}
			}
			// If not it is RED!
			else
			{
				// Cannot show how many points required to unlock cos shadow row 3's base spell hasn't been unlocked yet!
				setSpriteText(spellButtonRow4[i], 0);

				spellButtonRow4[i].SetColor(Color.red);
			}
		}


		// IF ALL the spells have been unlocked, then disable the Unlock Button!
		if(totalSpellsUnlocked == totalSpellsCount)
		{
			// Example: rows of 2, 3, 3 and 1 give a totalSpellsCount of 9. Owning both row 1
			// spells and one row 2 spell gives a totalSpellsUnlocked of 3, so the button is not
			// hidden here.
			unlockButton.Hide(true);
		}
		// IF some remain, then make sure the unlock button is showing
		else
		{
			// With no points the button is not hidden here; checkUnlockButton handles that case.
			if(Character.GetInstance().skillPoints > 0)
				unlockButton.Hide(false);
		}
	}

	/// <summary>
	/// Leaves unlock mode without a click first, so glows and the unlock button tint are reset
	/// before the panel is dismissed.
	/// </summary>
	public void dismissPanel()
	{
		if(unlockMode)
			switchUnlockMode(false);

		panelManager.Dismiss();
	}
}
