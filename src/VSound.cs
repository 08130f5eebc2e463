/*
 * Plays named clips loaded from Resources. Each source gets its own persistent GameObject carrying
 * an AudioSource and a VSound component, and one static list tracks all of them for the static
 * API. Play reuses a listed source for the clip name when it can; otherwise AddSound loads the
 * clip, builds the object and registers the entry. Each VSound instance, once started, ties its
 * own entry (matched by ID) to a mute preference. Entries leave the list through DestroyAllSounds
 * or through OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UniRx;

public class VSound  :MonoBehaviour
{
    public static string RESOURCES_SOUND_PATH = "sound";

    public static string TAP_CLIP_NAME = "click";
	public static string TAP_BACK_CLIP_NAME = "back";

    /// <summary>
    /// Per clip name, the count at which Play stops adding sources and reuses an existing one
    /// instead.
    /// </summary>
    public static int SOUND_MAX = 3;
    /// <summary>
    /// Links this component to its list entry; AddSound sets it before Start runs, so the
    /// preference callbacks find the right entry.
    /// </summary>
    public int ID;

    public class VAudioSource
    {
        public int id;
        public string clipName;
        public AudioClip clip;
        public AudioSource source;
        public bool destroy;
        public bool isMusic;
        public GameObject obj;

        public VAudioSource(string clipName, AudioClip clip, AudioSource source, bool destroy, int id, bool isMusic, GameObject obj)
        {
            this.clipName = clipName;
            this.clip = clip;
            this.source = source;
            this.destroy = destroy;
            this.id = id;
            this.isMusic = isMusic;
            this.obj = obj;
        }
    }

    static List<VAudioSource> clips = new List<VAudioSource>();


    public static void Click()
    {
        Play(TAP_CLIP_NAME, false, true, true);
    }

	public static void ClickBack() {
		Play (TAP_BACK_CLIP_NAME, false, true, true);
	}

    private static VAudioSource AddSound(string clipName, bool destroy)
    {      
        var clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);

        var obj = new GameObject();
        var vAudioSourceObj = obj.AddComponent<AudioSource>();
        var vSound = obj.AddComponent<VSound>();

        vAudioSourceObj.clip = clip;
        vAudioSourceObj.playOnAwake = false;
        obj.name = clip.name;

        // Takes the lowest id from 1 to Count that no entry uses, or 0 if all of them are taken;
        // Count distinct ids cannot fill all of 0..Count, so the id stays unique. Example: ids
        // {1,2} and Count 2 leave 0.
        for (int i = 1; i <= clips.Count; i++)
        {
            if (!clips.Any(x => x.id == i))
            {
                vSound.ID = i;
                break;
            }
        }


        // isMusic is false here, so entries made by AddSound follow soundEnabled.
        var VaudioS = new VAudioSource(clipName, clip, vAudioSourceObj, destroy, vSound.ID, false, obj);
        clips.Add(VaudioS);
        return VaudioS;
    }

    void Start()
    {
        VPreferences.soundEnabled.Subscribe(b =>
        {
            var sc = clips.FirstOrDefault(x => x.id == ID && !x.isMusic);
            if (sc != null)
            {
                sc.source.mute = !b;
            }
        }).AddTo(this);

        VPreferences.musicEnabled.Subscribe(b =>
        {
            var sc = clips.FirstOrDefault(x => x.id == ID && x.isMusic);
            if (sc != null)
            {
                sc.source.mute = !b;
            }
        }).AddTo(this);

        DontDestroyOnLoad(gameObject);
    }

    public static VAudioSource Play(string clipName, bool isLoop = false, bool isUnique = true, bool destroy = true)
    {
        // The | binds tighter than &&, so with isUnique true any source for this clip matches,
        // playing or not, and Play restarts it; with isUnique false only idle sources match.
        var VaudioL = clips.Where(x => x.clipName == clipName && !x.source.isPlaying | isUnique).ToList();
        if (VaudioL.Count == 0)
        {
            // Runs when nothing matched: existing sources are taken only once SOUND_MAX of them
            // exist for the clip. Example: SOUND_MAX 3 with three busy sources picks one of the
            // three at random instead of adding a fourth.
            VaudioL = clips
                .Where(x => x.clipName == clipName &&
                            (clips.Count(v => v.clipName == clipName) < SOUND_MAX) == false)
                .ToList();
        }

        VAudioSource newVaudioS = null;
        if (VaudioL.Count > 0)
        {
            newVaudioS = VaudioL[Random.Range(0, VaudioL.Count)];
        }

        if (newVaudioS != null)
        {
            newVaudioS.source.Play();
            return newVaudioS;
        }
        else
        {
            newVaudioS = AddSound(clipName, destroy);
            // Loop is set only on new sources; a reused source keeps its earlier loop setting.
            newVaudioS.source.loop |= isLoop;
            newVaudioS.source.Play();
            return newVaudioS;
        }
    }

    public static bool IsPlaying(string clipName)
    {
        return clips.Any(x => x.clipName == clipName && x.source.isPlaying);
    }

    public static void Stop(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            foreach (var item in clips.FindAll(x => x.clipName == clipName))
            {
                item.source.Stop();
            }
        }
        else
        {
            var vAudioS = clips.FirstOrDefault(x => x.clipName == clipName);
            if (vAudioS != null)
            {
                vAudioS.source.Stop();
            }
        }
    }

    public static void VolumeFade(string clipName, float time, float start, float end)
    {
        var clip = clips.FirstOrDefault(x => x.clipName == clipName);
        if (clip != null)
        {
            // Fades only the first listed source for the clip, linearly over time seconds.
            DOVirtual.Float(start, end, time, (x) => clip.source.volume = x).SetEase(Ease.Linear);
        }
    }

    public static void Pause(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            foreach (var item in clips.FindAll(x => x.clipName == clipName))
            {
                item.source.Pause();
            }
        }
        else
        {
            var vAudioS = clips.FirstOrDefault(x => x.clipName == clipName);
            if (vAudioS != null)
            {
                vAudioS.source.Pause();
            }
        }
    }

    public static void StopAllSounds()
    {
        foreach (var item in clips)
        {
            // The tap click keeps playing; the null check skips entries whose source object is
            // gone.
            if (item.clipName != TAP_CLIP_NAME && item.source != null)
            {
                item.source.Stop();
            }
        }
    }

    public static void PauseAllSounds()
    {
        foreach (var item in clips)
        {
            if (item.clipName != TAP_CLIP_NAME && item.source != null)
            {
                item.source.Pause();
            }
        }
    }

    public static void DestroyAllSounds()
    {
        // Collected first so the list is not changed while it is searched; the later OnDestroy
        // then finds no entry left to remove.
        var destList = clips.FindAll(x => x.destroy);
        for (int i = 0; i < destList.Count; i++)
        {
            clips.Remove(destList[i]);
            if (destList[i] != null && destList[i].source != null)
            {
                Destroy(destList[i].source.gameObject);
            }
        }
    }

    public static VAudioSource FindVAudioSource(string clipName)
    {
        return clips.FirstOrDefault(x => x.clipName == clipName);
    }

    private void OnDestroy()
    {
        // Drops the entry when its object is destroyed by any other route, so the static list
        // holds no dead sources.
        var v = clips.FirstOrDefault(x => x.obj == gameObject);
        if (v != null)
        {
            clips.Remove(v);
        }
    }
}
