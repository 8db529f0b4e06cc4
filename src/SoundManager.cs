using UnityEngine;

public class SoundManager : Singleton<SoundManager> {
    private AudioSource bgmSource;
    private AudioSource eftSource;

    public AudioClip eft_BtnClick;
    public AudioClip eft_Game_Clear;
    public AudioClip eft_Game_Fail;
    public AudioClip eft_Game_TileTouch1;
    public AudioClip eft_List_ChangeIIlust;
    public AudioClip bgm_Main;
    public AudioClip bgm_Game;

    protected override void Awake() {
        base.Awake();
        if (GetInstance != this) return;
        bgmSource = gameObject.AddComponent<AudioSource>();
        eftSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        bgmVolumeSetting();
        eftVolumeSetting();
    }

    // The list scenes and the game call this on every load, so the music only restarts when the
    // clip really changes.
    public void playBGM(AudioClip clip) {
        if (clip == null) {
            bgmSource.Stop();
            bgmSource.clip = null;
            return;
        }
        if (bgmSource.clip == clip) return;
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    public void playEFT(AudioClip clip) {
        if (clip != null) eftSource.PlayOneShot(clip);
    }

    public void ButtonClick() {
        playEFT(eft_BtnClick);
    }

    // GameUImanager writes 1 for on and 0 for off; a missing key means on.
    public void bgmVolumeSetting() {
        bgmSource.volume = PlayerPrefs.GetInt("BgmVolume", 1);
    }

    public void eftVolumeSetting() {
        eftSource.volume = PlayerPrefs.GetInt("EftVolume", 1);
    }
}
