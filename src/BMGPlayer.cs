/*
 * Plays background music through one surviving instance: the first to start becomes the static
 * soundPlayer and persists across scene loads, and later copies destroy themselves. Volumes are
 * read from PlayerPrefs in Start and written back when that instance is destroyed. Play only
 * queues a clip; Update fades the current one out in 0.1 steps per frame, swaps in the queued
 * clip, then fades back up. The static methods rely on soundPlayer having been set by Start.
 */
using UnityEngine;

/// <summary>
/// 播放背景音乐
/// </summary>
public class BMGPlayer : MonoBehaviour {
    private static BMGPlayer soundPlayer;
    private static string currentSound;

    private AudioClip nextClip;
    public static float soundVolue = 0.5f;

    [HideInInspector]
    public float volume = 1f;

    private void Start()
    {
        if (soundPlayer != null)
        {
            Destroy(gameObject);
            return;
        }
        volume = PlayerPrefs.GetFloat("BMGVolume", this.volume);
        soundVolue = PlayerPrefs.GetFloat("SoundVolume", soundVolue);
        this.audio.volume = volume;
        //此部分应该仅在游戏第一载入时执行
        soundPlayer = this;
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if( nextClip==null ){
            if( this.audio.volume < volume ){
                this.audio.volume += 0.1f;
            }
        }else if( this.audio.clip == null){
            this.audio.clip = nextClip;
            this.audio.Play();
            this.audio.volume = volume;
            nextClip = null;
        }else if( this.audio.volume>0f ){
            //渐变音效然后切换
            this.audio.volume -= 0.1f;
        }else{
            // Volume is still zero here, so the first branch fades the new clip in on later
            // frames.
            this.audio.clip = nextClip;
            //播放下一个音效
            this.audio.Play();
            nextClip = null;
        }
    }

    private void OnDestroy()
    {
        // Both volumes are written when the surviving player is destroyed; a duplicate that destroys
        // itself in Start writes nothing.
        if (soundPlayer != this)
        {
            return;
        }
        PlayerPrefs.SetFloat("SoundVolume", soundVolue);
        PlayerPrefs.SetFloat("BMGVolume", volume);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="sound">播放的音效名</param>
    /// <param name="loop">是否重复播放</param>
    public static void PlayMusic(string sound, bool loop = true)
    {
        currentSound = sound;
        soundPlayer.audio.loop = loop;
        soundPlayer.Play(sound);
    }

    /// <summary>
    /// 停止播放音乐
    /// </summary>
    public static void StopMusic()
    {
        soundPlayer.Stop();
    }

    public void Play(string sound)
    {
        AudioClip audioClip = Resources.Load<AudioClip>("Audio/Music/" + sound);
        if (audioClip == null)
        {
            return;
        }
        // Asking for the clip already set, matched by name, queues nothing, so the track does not
        // restart.
        if (this.audio.clip == null || this.audio.clip.name != audioClip.name)
        {
            nextClip = audioClip;
        }
    }

    public void Stop()
    {
        this.audio.clip = null;
    }

    public static void SetBMGPlayerVolume(float volume)
    {
        // Sets both the target and the live volume, skipping the fade.
        soundPlayer.volume = volume;
        soundPlayer.audio.volume = volume;
    }
    public static float GetBMGPlayerVolume()
    {
        return soundPlayer.volume;
    }
}
