using UnityEngine;

[System.Serializable]
public class Trap {
    public enum TypeTrap{damage, pray, eat, poison, curse, look, none, ice, randomDebuff}
    public int experience; // how much experience will be win it
	public float secondsForDeactivate;

    public float damage; // how much damage remove from character if type = damage
    public TypeTrap typeTrap; // diferents actions

    public QuestManager linkToQuest;
    
    /// <summary>
    /// Traps start active; activate(false) disables them.
    /// </summary>
    private bool active = true;
    public Trap()
    {
        active = true;
    }
	/// <summary>
	/// Activate(bool) or Disable trap
	/// </summary>
	/// <param name="_active">If set to <c>true</c> Activate trap or disable.</param>
    public void activate(bool _active)
    {
        active = _active;
    }

    public bool isActive()
    {
        return active;
    }
}
