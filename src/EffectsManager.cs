/*
 * Central point for effect prefabs and sounds. Prefab getters read the "Effects" and "Weapons"
 * pools by name, or uniquePrefab by index. Positional sounds go through
 * AudioSource.PlayClipAtPoint at a base level passed to GameManager.calcVolume. Player voice lines
 * share the single uniqueAudioSource: some stop the current voice and start theirs, while others
 * return silently when a voice is already playing. Several lines avoid repeating their previous
 * pick by using getRandomDistinct with a per-line lastRnd field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectsManager : MonoBehaviour {
	
	public Transform[] uniquePrefab;
	
	public AudioClip[] blocking;
	public AudioClip[] daggerHitMetal;
	public AudioClip[] arrowImpact;
	public AudioClip[] spells;
	public AudioClip[] normalSFX;
	public AudioClip[] interfaceSFX;
	public AudioClip[] voiceSFXGetHit;
	public AudioClip[] voiceSFXDeath;
	public AudioClip[] voiceSFXAttack;
	public AudioClip voiceSFXAssassination;
	public AudioClip[] voiceSFXLevelUp;
	public AudioClip[] voiceSFXEnterVanish;
	public AudioClip[] voiceSFXEnterVanishInCombat;
	
	public AudioClip[] voiceSFXCannotUseYet;
	public AudioClip[] voiceSFXCannotCarryMore;
	public AudioClip[] voiceSFXCannotOpen;
	public AudioClip[] voiceSFXDiscoveringWonderousArea;
	public AudioClip[] voiceSFXDoubleKill;
	public AudioClip[] voiceSFXEnteringDungeon;
	public AudioClip[] voiceSFXEnteringDungeon2;
	public AudioClip[] voiceSFXWhenDeath;
	public AudioClip[] voiceSFXBattleStart;
	
	/// <summary>
	/// The one AudioSource used by every voice line, so only one voice plays at a time. Voice
	/// methods use it directly, so this object needs an AudioSource before they are called.
	/// </summary>
	public AudioSource uniqueAudioSource;
	
	/// <summary>
	/// Index of the clip last played for each voice line. The value -1 means nothing has played
	/// yet, so getRandomDistinct accepts any first pick.
	/// </summary>
	private int lastRndLevelUp = -1;
	private int lastRndVanish = -1;
	private int lastRndVanishInCombat = -1;
	
	private int lastRndCannotUseYet = -1;
	private int lastRndCannotCarryMore = -1;
	private int lastRndCannotOpen = -1;
	private int lastRndDiscoveringWonderousArea = -1;
	private int lastRndDoubleKill = -1;
	private int lastRndEnteringDungeon = -1;
	private int lastRndEnteringDungeon2 = -1;
	private int lastRndWhenDeath = -1;
	private int lastRndBattleStart = -1;
	
	/// <summary>
	/// Voice volume is copied from GameManager.VoiceVolume only once, here; this class never
	/// applies later changes to that value.
	/// </summary>
	void Awake () {
	uniqueAudioSource = GetComponent<AudioSource>();
	if(uniqueAudioSource!=null){
		uniqueAudioSource.volume = GameManager.VoiceVolume;}
	}
	
	public Transform getEffect(string _effectName){
		return PoolManager.Pools["Effects"].prefabs[_effectName];
	}
	
	public Transform getWeapon(string _weapon){
		return PoolManager.Pools["Weapons"].prefabs[_weapon];
	}
	
	public Transform getEffectUnique(int idx){return uniquePrefab[idx];}
	
	// Normal sound effects
	public void playNormalSFX(int _id, Vector3 _pos){
		AudioSource.PlayClipAtPoint(normalSFX[_id], _pos, GameManager.calcVolume(0.6f));
	}
	
	public void playSpellEffect(int _id, Vector3 _pos){
		AudioSource.PlayClipAtPoint(spells[_id], _pos, GameManager.calcVolume(0.4f));
	}
	
	public Transform getRandomHitEffect(){
		// Random.Range with ints excludes the upper bound, so this picks 1 to 4 and returns one of
		// "hitEffect1Base" to "hitEffect4Base".
		int random = Random.Range(1,5);
		return PoolManager.Pools["Effects"].prefabs["hitEffect"+random+"Base"];
	}
	
	private void playSFX(AudioClip _clip, Vector3 _pos){
		AudioSource.PlayClipAtPoint(_clip ,_pos, GameManager.calcVolume(0.4f));
	}
	
	// Normal sound effects
	public void playDaggerHitMetal(Vector3 _pos){
		int _idx = Random.Range(0, daggerHitMetal.Length);
		playSFX(daggerHitMetal[_idx], _pos);
	}
	
	public void playArrowImpact(Vector3 _pos){
		int _idx = Random.Range(0, arrowImpact.Length);
		playSFX(arrowImpact[_idx], _pos);
	}
	
	public Transform getRedBlood(){
		// Range(0,2) yields 0 or 1, giving an even split between the normal and the large blood
		// effect.
		int _blood = Random.Range(0,2);
		
		if(_blood==0)
			return PoolManager.Pools["Effects"].prefabs["BloodEffect"];
		else
			return PoolManager.Pools["Effects"].prefabs["LargeBloodEffect"];
	}
	
	public void playRndBlocking(Vector3 _pos){
		AudioSource.PlayClipAtPoint(blocking[Random.Range(0,blocking.Length)], _pos, GameManager.calcVolume(0.4f));
	}
	
	public void playDefaultQuestFinishedSFX(){
		// Uses fixed slot 23, so interfaceSFX must hold at least 24 clips. Interface sounds play
		// at the world origin rather than at a source position.
		AudioSource.PlayClipAtPoint(interfaceSFX[23], Vector3.zero, GameManager.calcVolume(0.8f));
	}
	
	public void playInterfaceSFX(int _clip){
		AudioSource.PlayClipAtPoint(interfaceSFX[_clip], Vector3.zero, GameManager.calcVolume(0.2f));
	}
	
	public void playClickSFX(){
		AudioSource.PlayClipAtPoint(interfaceSFX[4], Vector3.zero, GameManager.calcVolume(1f));
	}
	
	// Player voice style based on different actions ---------------------- 
	public void playVoiceSFXGetHit(){
		// Interrupting voice: any voice still playing is stopped so the hit reaction starts at
		// once. PlayOneShot leaves the source's clip field unchanged.
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		uniqueAudioSource.PlayOneShot(voiceSFXGetHit[Random.Range(0, voiceSFXGetHit.Length)]);
	}
	public void playVoiceSFXDeath(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		uniqueAudioSource.PlayOneShot(voiceSFXDeath[Random.Range(0, voiceSFXDeath.Length)]);
	}
	public void playVoiceSFXAttack(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		uniqueAudioSource.PlayOneShot(voiceSFXAttack[Random.Range(0, voiceSFXAttack.Length)]);
	}
	public void playVoiceSFXAssassination(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		// Unlike the other interrupting lines, this plays one fixed clip through the clip field
		// and Play, so no random choice is made.
		uniqueAudioSource.clip = voiceSFXAssassination;
		uniqueAudioSource.Play();
	}
	
	public void playVoiceSFXLevelUp(){
		// Started by string name; the level-up voice comes one second after this call.
		StartCoroutine("delaySFXLevelUp");
	}
	
	public void stopUniqueAudioSource(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
	}
	
	private IEnumerator delaySFXLevelUp(){
		yield return new WaitForSeconds(1f);
		// If another voice started during the wait, the level-up line is dropped rather than
		// queued, and lastRndLevelUp stays as it was.
		if(!uniqueAudioSource.isPlaying){
			int newRnd = getRandomDistinct(lastRndLevelUp, voiceSFXLevelUp);
			uniqueAudioSource.clip = voiceSFXLevelUp[newRnd];
			uniqueAudioSource.Play();
			lastRndLevelUp = newRnd;}
	}
	
	/// <summary>
	/// Returns a random index into _array that differs from _last. Example: with 3 clips and _last
	/// 1, a roll of 1 is retried until 0 or 2 comes up. With one clip or none it returns 0 without
	/// comparing. A _last of -1 never matches, so the first roll stands.
	/// </summary>
	private int getRandomDistinct(int _last, AudioClip[] _array){
		
		int newRnd = Random.Range(0, _array.Length);
		
		if(_array.Length<=1) return 0;
		
		if(newRnd==_last){
			while(newRnd==_last){
				newRnd = Random.Range(0, _array.Length);
		}}		
		
		return newRnd;
	}
	
	/// <summary>
	/// Interrupting voice with no-repeat choice. It cuts any voice in progress, then records its
	/// index so the next call picks a different clip whenever there are at least two.
	/// </summary>
	public void playVoiceSFXEnterVanish(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		
		int newRnd = getRandomDistinct(lastRndVanish, voiceSFXEnterVanish);
		
		uniqueAudioSource.clip = voiceSFXEnterVanish[newRnd];
		uniqueAudioSource.Play();
		lastRndVanish = newRnd;
	}
	public void playVoiceSFXEnterVanishInCombat(){
		if(uniqueAudioSource.isPlaying){
			uniqueAudioSource.Stop();
		}
		
		int newRnd = getRandomDistinct(lastRndVanishInCombat, voiceSFXEnterVanishInCombat);
		
		uniqueAudioSource.clip = voiceSFXEnterVanishInCombat[newRnd];
		uniqueAudioSource.Play();
		lastRndVanishInCombat = newRnd;
	}
	
	public void playVoiceSFXCannotUseYet(){
		// Non-interrupting voice: these status lines are skipped entirely while any voice plays. A
		// quick series of calls therefore yields one line, and skipped calls leave lastRnd
		// unchanged.
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndCannotUseYet, voiceSFXCannotUseYet);
		
		uniqueAudioSource.clip = voiceSFXCannotUseYet[newRnd];
		uniqueAudioSource.Play();
		lastRndCannotUseYet = newRnd;
	}
	public void playVoiceSFXCannotCarryMore(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndCannotCarryMore, voiceSFXCannotCarryMore);
		
		uniqueAudioSource.clip = voiceSFXCannotCarryMore[newRnd];
		uniqueAudioSource.Play();
		lastRndCannotCarryMore = newRnd;
	}
	public void playVoiceSFXCannotOpen(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndCannotOpen, voiceSFXCannotOpen);
		
		uniqueAudioSource.clip = voiceSFXCannotOpen[newRnd];
		uniqueAudioSource.Play();
		lastRndCannotOpen = newRnd;
	}
	
	public void playVoiceSFXDiscoveringWonderousArea(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndDiscoveringWonderousArea, voiceSFXDiscoveringWonderousArea);
		
		uniqueAudioSource.clip = voiceSFXDiscoveringWonderousArea[newRnd];
		uniqueAudioSource.Play();
		lastRndDiscoveringWonderousArea = newRnd;
	}
	public void playVoiceSFXDoubleKill(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndDoubleKill, voiceSFXDoubleKill);
		
		uniqueAudioSource.clip = voiceSFXDoubleKill[newRnd];
		uniqueAudioSource.Play();
		lastRndDoubleKill = newRnd;
	}
	public void playVoiceSFXEnteringDungeon(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndEnteringDungeon, voiceSFXEnteringDungeon);
		
		uniqueAudioSource.clip = voiceSFXEnteringDungeon[newRnd];
		uniqueAudioSource.Play();
		lastRndEnteringDungeon = newRnd;
	}
	public void playVoiceSFXEnteringDungeon2(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndEnteringDungeon2, voiceSFXEnteringDungeon2);
		
		uniqueAudioSource.clip = voiceSFXEnteringDungeon2[newRnd];
		uniqueAudioSource.Play();
		lastRndEnteringDungeon2 = newRnd;
	}
	public void playVoiceSFXWhenDeath(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndWhenDeath, voiceSFXWhenDeath);
		
		uniqueAudioSource.clip = voiceSFXWhenDeath[newRnd];
		uniqueAudioSource.Play();
		lastRndWhenDeath = newRnd;
	}
	
	public void playVoiceSFXBattleStart(){
		if(uniqueAudioSource.isPlaying){return;}
		
		int newRnd = getRandomDistinct(lastRndBattleStart, voiceSFXBattleStart);
		
		uniqueAudioSource.clip = voiceSFXBattleStart[newRnd];
		uniqueAudioSource.Play();
		lastRndBattleStart = newRnd;
	}
}
