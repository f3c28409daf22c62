/*
 * Keeps one persistent audio object with a looping music source and two pools of 16 sources each,
 * one for effects and one for voices. Volume and mute live in a serializable SoundVolume. The
 * OnOff methods change only those numbers, and Update copies them to every source each frame. The
 * object also holds the app version string and the selected stage number across scenes.
 */
using UnityEngine;

[System.Serializable]
public class SoundVolume
{
    public bool Mute;
    public float BGM = 1.0f;
    public float Voice = 1.0f;
    public float SE = 1.0f;

    /// <summary>
    /// Restores full volume on every channel and turns mute off.
    /// </summary>
    public void Init()
    {
        BGM = 1.0f;
        Voice = 1.0f;
        SE = 1.0f;
        Mute = false;
    }
}
    
public class SoundManager : MonoBehaviour
{
	private AudioSource BGMsource;
	private AudioSource[] SEsources= new AudioSource[16];
	private AudioSource[] VoiceSources = new AudioSource[16];
	public  AudioClip[] BGM;
	public  AudioClip[] SE;
	public  AudioClip[] Voice;
	public SoundVolume volume = new SoundVolume();
	
	public int backfcount;
	public int backindex;
	public int stageSelNum=0;
	public string AppVersion;

	// シングルトン
	protected static SoundManager instance;	

	/// <summary>
	/// Looks up the component in the scene on first use. If none exists, it logs an error and stays
	/// null.
	/// </summary>
	public static SoundManager Instance
	{
		get 
		{
			
			if(instance == null)
			{
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (instance == null)
				{
					Debug.LogError("SoundManager Instance Error");
				}
			}

			return instance;
		}
	}

	
	void Awake()
	{
		// Any extra object tagged SoundManager destroys itself, so the first one is the one that
		// survives scene loads.
		GameObject[] managers = GameObject.FindGameObjectsWithTag("SoundManager");
		if(managers.Length > 1 ){                     
			Destroy(gameObject); 
		}else{                       
			DontDestroyOnLoad(gameObject);                 
		}                         
		
		BGMsource = gameObject.AddComponent<AudioSource>();
		BGMsource.loop = true;
		
		for(int i = 0; i < SEsources.Length; i++)
		{
			SEsources[i] = gameObject.AddComponent<AudioSource>();
		}
		for(int i = 0; i < VoiceSources.Length; i++)
		{
			VoiceSources[i] = gameObject.AddComponent<AudioSource>();
		}

		// Missing settings default to 1, so sound starts switched on.
		int bgm = PlayerPrefs.GetInt ("bgm", 1);
		int se = PlayerPrefs.GetInt ("se", 1);
		
		if (bgm == 0) {
			Instance.BGMOnOff(false);
		} else {
			Instance.BGMOnOff(true);
		}
		if (se == 0) {
			Instance.SEOnOff(false);
		} else {
			Instance.SEOnOff(true);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Changes made through BGMOnOff and SEOnOff reach the sources here, on the next Update.
		BGMsource.mute = volume.Mute;
		foreach(AudioSource source in SEsources) {
			source.mute = volume.Mute;
		}
		foreach(AudioSource source in VoiceSources) {
			source.mute = volume.Mute;
		}
		BGMsource.volume = volume.BGM;
		foreach(AudioSource source in SEsources) {
			source.volume = volume.SE;
		}
		foreach(AudioSource source in VoiceSources) {
			source.volume = volume.Voice;
		}
		// Clears the last-effect record that PlaySE uses to drop repeated requests.
		backfcount=-1;
		backindex=-1;
	}

	public void PlayBGM(int index)
	{
		if(0 > index || BGM.Length <= index) {
			return;
		}
		// Asking again for the clip that is already assigned does not restart it.
		if(BGMsource.clip == BGM[index]) {
			return;
		}
		BGMsource.Stop();

		BGMsource.clip = BGM[index];
		BGMsource.Play();
	}

	public void StopBGM()
	{
		BGMsource.Stop();
		// Clearing the clip lets a later PlayBGM with the same index start playing again.
		BGMsource.clip = null;
	}
	
	public void PlaySE(SOUNDNUMBER sindex)
    {
		int index=((int)sindex);
		if(0 > index || SE.Length <= index) {
			return;
		}
		// If the same effect is requested twice within one frame, it plays only once.
		if(backindex==index && backfcount==Time.frameCount){
			return;
		}
		backindex=index;
		backfcount=Time.frameCount;

		// The first idle source takes the clip. When all 16 sources are busy, the request is
		// dropped.
		foreach(AudioSource source in SEsources) {
			if(!source.isPlaying) {
				source.clip = SE[index];
				source.Play();
				return;
			}
		}
	}

	public void StopSE()
	{
		foreach(AudioSource source in SEsources) {
			source.Stop();
			source.clip = null;
		}
	}
	
	public void PlayVoice(int index)
	{
		if(0 > index || Voice.Length <= index) {
			return;
		}
		
		foreach(AudioSource source in VoiceSources) {
			if(!source.isPlaying) {
				source.clip = Voice[index];
				source.Play();
				return;
			}
		}
	}

	public void StopVoice()
	{
		foreach(AudioSource source in VoiceSources) {
			source.Stop();
			source.clip = null;
		}
	}

	public void BGMOnOff(bool onoff) {
		if(onoff) {
			volume.BGM = 0.4f;
		} else {
			volume.BGM = 0.0f;
		}
	}

	/// <summary>
	/// Turning sound on sets voices to 0.1 and effects to 0.4. Turning it off sets both volumes to
	/// zero.
	/// </summary>
	public void SEOnOff(bool onoff) {
		if (onoff) {
						volume.Voice = 0.1f;
						volume.SE = 0.4f;
				} else {
			volume.Voice = 0.0f;
			volume.SE = 0.0f;
				}
	}
	
	//バージョン番号の保存
	public void AppVersionSet(string vernum) {
		AppVersion = vernum;
	}
	//バージョン番号の参照
	public string  AppVersionGet() {
		return AppVersion;
	}
	
	// ゲームスタート時のステージ選択
	//ステージ番号の保存
	public void StageSelSet(int num) {
		stageSelNum = num;
	}
	//ステージ番号の参照
	public int StageSelGet() {
		// Values outside 1 to 4, including the initial 0, are read as stage 1.
		if(stageSelNum>=1 && stageSelNum<=4){
			return stageSelNum;
		}
		return 1;
	}
}
