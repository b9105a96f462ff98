/*
 * Adds two AudioSources to its own GameObject in Awake: a looping one for background music and a
 * non-looping one for effects. Both play paths check GameDataManager.Instance.SoundOpen first;
 * pausing and stopping do not check it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private AudioSource bgSource;
    private AudioSource effectSource;//音效源

    // Use this for initialization
    void Awake()
    {
        bgSource = this.gameObject.AddComponent<AudioSource>();
        bgSource.loop = true;
        bgSource.playOnAwake = false;

        effectSource = this.gameObject.AddComponent<AudioSource>();
        effectSource.loop = false;
        effectSource.playOnAwake = false;
    }

    public void PlayBgm() {
        if (GameDataManager.Instance.SoundOpen)
        {
            // The clip is loaded only on the first play; StopBgm clears it, so the next PlayBgm
            // loads it again.
            if (bgSource.clip == null)
            {
                AudioClip clip = (AudioClip)Resources.Load(@"audio/BGM", typeof(AudioClip));
                bgSource.clip = clip;
                bgSource.Play();
            }
            else
            {
                bgSource.Play();
            }
        }
    }

    public void PauseBgm()
    {
        if (bgSource.isPlaying)
        {
            // Pause keeps the playback position, and since the clip stays set, a later PlayBgm
            // resumes from there.
            bgSource.Pause();
        }
    }

    public void StopBgm() {
        bgSource.Stop();
        bgSource.clip = null;
    }

    //播放单个音效  
    public void Playeffect(string str)
    {
        if (GameDataManager.Instance.SoundOpen)
        {
            // The clip is loaded on every call; PlayOneShot lets several effects overlap on one
            // source.
            AudioClip clip = (AudioClip)Resources.Load(str, typeof(AudioClip));
            effectSource.PlayOneShot(clip);
        }
    }

    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
