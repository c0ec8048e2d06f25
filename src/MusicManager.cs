using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Background to HeroRises map to musicSource[0] to [6] in this order. None maps to no source.
    /// </summary>
    public enum TypeMusic
    {
        // None is used if no trigger has been entered yet
        None = 0,

        Background = 1, 

       Graveyard = 2,

       Town = 3,

       BanditsCamp = 4,

       Matriarchs = 5,

       Prophecy = 6,

       HeroRises = 7,
    }

    // used to see if the manager is transitioning
    // every other script must check this value and wait 
    // for it to finish
    [HideInInspector]
    public TypeMusic currentlyPlaying;
    [HideInInspector]
    public bool imFading;

    // when imFading and we want to change to a different music
    // we set this var so that when the fade to_type is finished
    // it checks this and starts the fade on this one
    // this variable is set to none when it's done or if
    // the last caller is the same as the current
    [HideInInspector]
    public TypeMusic pendingMusic;

    /// <summary>
    /// Needs seven entries in the TypeMusic order used by getAudioSourceForType. Missing entries
    /// give null sources or an index error.
    /// </summary>
    public AudioSource[] musicSource;

    // check for any trigger area attached to this gameobject
    private SphereCollider[] triggerArea;
    private TriggerMusic[] triggerMusic;

    public float fadeSpeed = 0.05f;

    // these correspond to the start animation
    public TypeMusic startingMusic;

    // the audiosource for when player dies
    public AudioSource gameoverSource;

    void Awake()
    {  
        if (triggerArea == null || triggerMusic == null)
        {
            setVariables();
        }
    }


    /// <summary>
    /// Colliders and TriggerMusic are gathered from this object and its children. Elsewhere they
    /// are paired by index, so each trigger child needs both, in the same order.
    /// </summary>
    private void setVariables()
    {
        triggerArea = transform.GetComponentsInChildren<SphereCollider>();
        triggerMusic = transform.GetComponentsInChildren<TriggerMusic>();
    }


    /// <summary>
    /// Requires setVariables to have run, which Awake does.
    /// </summary>
    public void enableAllTriggerArea(bool _enable)
    {
        foreach (SphereCollider _collider in triggerArea)
        {
            _collider.enabled = _enable;
        }

        foreach (TriggerMusic _triggerMusic in triggerMusic)
        {
            _triggerMusic.enabled = _enable;
        }
    }

    void Start()
    {
        imFading = false;

        AudioSource musicBackground = getAudioSourceForType(TypeMusic.Background);

        if (musicBackground != null)
        {
            musicBackground.volume = GameManager.MusicVolume;
        }

        if (!GameManager.loadSaveGame) // for save game is already loaded in gamemanager.load
        {
            startMusic();
        }

        // The gameover source is scaled from a base of 0.35 by GameManager.calcVolume.
        gameoverSource.volume = GameManager.calcVolume(0.35f);

        // startmusic might play stereoe
        // trick: sync audio to trigger stereo effect
        if(Character.GetInstance().hasIna("stereo"))
        {
            GameManager.playerScript.uiManager.SyncAudio();
        }
    }

    // used for example when player dies, also stops the background
    public void stopMusic()
    {
        // stops the music
        foreach (AudioSource _audioSource in musicSource)
        {
            if (_audioSource != null)
            {
                _audioSource.Stop();
            }
        }

        // stops gameover
        if (gameoverSource != null)
        {
            if (gameoverSource.isPlaying)
            {
                gameoverSource.Stop();
            }
        }

        imFading = false;
    }

    // used when loading the game: it starts the music that is inside the player script
    public void reloadMusic()
    {
        // stop fading (this gets called after dying sometimes)
        StopAllCoroutines();

        // ensure that gameover is stopped just to be sure
        if (gameoverSource != null)
        {
            gameoverSource.Stop();
        }

        AudioSource reload = null;
        int triggerNum = -1;

        // used after loading, the intro to gameplay is handled by the start function 
        // so this is for the rest
        if (triggerArea == null)
        {
            setVariables();
        }

        // The first sphere containing the player wins, so overlapping areas resolve by child
        // order. With no match, Background plays.
        for (int i = 0; i < triggerArea.Length; i++)
        {
            if (!GameManager.loadingStage) // no checkpoint
            {               
                if (GameManager.playerInsideSphereSqr(triggerArea[i].transform.position, triggerArea[i].radius))
                {
                    triggerNum = i;
                    break;
                }
            }
            else // in checkpoint player isnt originaly inside the trigger, so it uses ids to enter correct one
            {
                if (GameManager.playerInsideSphereSqr(triggerArea[i].transform.position, triggerArea[i].radius))
                {
                    // make this trigger true on the player
                    Character.GetInstance().removeTriggerMusicArea(triggerMusic[i].id);
                
                    triggerNum = i;
                    break;
                }
            }
        }

        // in gameplay
        if (triggerNum > -1)
        {
            reload = getAudioSourceForType(triggerMusic[triggerNum].typeMusic);

            currentlyPlaying = triggerMusic[triggerNum].typeMusic;
        }
        // intro to gameplay
        else
        {
            reload = getAudioSourceForType(TypeMusic.Background);
            currentlyPlaying = TypeMusic.Background;
        }

        if (reload != null)
        {
            reload.volume = GameManager.MusicVolume;
            reload.Play();
        }

        // The queued music is dropped because StopAllCoroutines ended the fade that would have
        // consumed it.
        pendingMusic = TypeMusic.None;
        imFading = false;
    }

    // only called at level start thanks to trick inside start animation
    public void startMusic()
    {
        if (gameoverSource != null)
        {
            gameoverSource.Stop();
        }

        // zero = background so it's already enabled
        if (startingMusic != TypeMusic.None) // set by animation
        {
            currentlyPlaying = startingMusic;
            // startingMusic must be a non-None value with a source in musicSource, otherwise this
            // call fails.
            getAudioSourceForType(startingMusic).Play();
        }
        // always first index in load music background from gamemanager, turn it on
        else if (musicSource[0] != null)
        {
            currentlyPlaying = TypeMusic.Background;
            musicSource[0].Play();
        }
    }

    // this is used by animationevents on the start and not the one of the gamemanager
    public AudioSource getAudioSourceForType(TypeMusic _typeMusic)
    {     
        if (_typeMusic == TypeMusic.Background)
        {
            return musicSource[0];
        }
        else if (_typeMusic == TypeMusic.Graveyard)
        {
            return musicSource[1];
        }
        else if (_typeMusic == TypeMusic.Town)
        {
            return musicSource[2];
        }
        else if (_typeMusic == TypeMusic.BanditsCamp)
        {
            return musicSource[3];
        }
        else if (_typeMusic == TypeMusic.Matriarchs)
        {
            return musicSource[4];
        }
        else if (_typeMusic == TypeMusic.Prophecy)
        {
            return musicSource[5];
        }
        else if (_typeMusic == TypeMusic.HeroRises)
        {
            return musicSource[6];
        }

        return null;
    }

    public void playGameoverMusic()
    {
        if (gameoverSource != null)
        {
            // we dont personally stop it, but from other places such as stopmusic ect
            gameoverSource.Play();
        }
    }

    public void fadeTo(TypeMusic _typeMusic)
    {
        StartCoroutine(fadeToCoroutine(_typeMusic));
    }

    /// <summary>
    /// The first playing source found counts as the current one. Old music drops by fadeSpeed every
    /// 0.25 s. The new one starts at 0 once the old is at or below 0.4, then rises by fadeSpeed
    /// each step. From volume 1 with fadeSpeed 0.05, that takes about 20 steps (5 s), ending with
    /// the new music near 0.4.
    /// </summary>
    private IEnumerator fadeToCoroutine(TypeMusic _typeMusic)
    {
        imFading = true;

        AudioSource playingNow = null;
        AudioSource newMusic = getAudioSourceForType(_typeMusic);

        bool someAudioPlaying = false;

        // get one that's playing
        foreach (AudioSource _audio in musicSource)
        {
            if (_audio != null)
            {
                if (_audio.isPlaying)
                {
                    someAudioPlaying = true;
                    playingNow = _audio;
                    break;
                }
            }
        }

        // no yet playing any music
        // it happens when entering trigger just after loading and not at start
        if (!someAudioPlaying || newMusic == playingNow)
        {
            imFading = false;

            // just play the requested music
            if (newMusic != null)
            {
                if (!newMusic.isPlaying)
                {
                    newMusic.volume = GameManager.MusicVolume;
                    newMusic.Play();
                }

                currentlyPlaying = _typeMusic;
            }
        }
        else // one is currently playing, we want to fade it out and the new one in
        {
            while (playingNow.volume > 0f)
            {
                // decay the sound
                playingNow.volume -= fadeSpeed;

                yield return new WaitForSeconds(0.25f);

                // start the other one
                if (playingNow.volume <= 0.4f)
                {
                    if (!newMusic.isPlaying)
                    {
                        newMusic.volume = 0f;
                        newMusic.Play();
                    }
                    else
                    {
                        newMusic.volume += fadeSpeed;
                    }
                }
            }

            // pause the other one
            playingNow.Pause();

            // volume up new music            
            while (newMusic.volume < GameManager.MusicVolume)
            {
                newMusic.volume += fadeSpeed;

                yield return new WaitForSeconds(0.5f);
            }

            // just to be sure, pause every other currently playing trying to get any song stuck
            foreach (AudioSource _audio in musicSource)
            {
                if (_audio != newMusic && _audio.isPlaying)
                {
                    _audio.Pause();
                }
            }    

            currentlyPlaying = _typeMusic;

            imFading = false;          

            // there's a pending fade different to the last one we just did
            if (pendingMusic != TypeMusic.None && pendingMusic != currentlyPlaying)
            {
                StartCoroutine(fadeToCoroutine(pendingMusic));

                pendingMusic = TypeMusic.None;
            }
        }
    }

    // this is used when seeing the boss meter bar, to avoid the coroutine dragging too long when already won
    public void completeMusicFade()
    {
        // was fading || there is a pending one
        if (imFading || (pendingMusic != TypeMusic.None && currentlyPlaying != pendingMusic))
        {
            AudioSource newMusic = getAudioSourceForType(pendingMusic);
            AudioSource oldMusic = getAudioSourceForType(currentlyPlaying);

            // did not finish loaded yet, fading cant continue
            if (newMusic == null || oldMusic == null)
            {
                return;
            }
         
            StopAllCoroutines();

            oldMusic.Pause();
            newMusic.Pause();

            oldMusic.volume = 0f;
            newMusic.volume = GameManager.MusicVolume;

            newMusic.Play();

            currentlyPlaying = pendingMusic;
            pendingMusic = TypeMusic.None;
            imFading = false;
        }
    }
}
