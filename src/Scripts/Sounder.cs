/*
 * Plays named sound clips through a small pool of child AudioSources. Instance finds the component
 * on first use and runs Init, which builds the name lookup, creates or reuses the sources, and
 * then reloads every clip from Resources "Sounds". That reload replaces the lookup built from the
 * inspector list. The play methods use an idle source, or take over a random one when all are
 * busy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AudioLibraryItem
{
    public AudioClip Clip;
    public string NameClip;

    public AudioLibraryItem(AudioClip clip, string name)
    {
        Clip = clip;
        NameClip = name;
    }
}

public class Sounder : MonoBehaviour
{
    public List<AudioClip> AudioClipsLibrary;
    public Dictionary<string, AudioClip> AClips;
    public List<AudioLibraryItem> Library;
    AudioSource[] sources;
    public int SourcesCount = 5;

    static Sounder instance = null;
    public static Sounder Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Sounder>();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// The order matters. The lookup must exist before Play is called, and InitLibrary runs last,
    /// so the Resources clips are the ones in effect.
    /// </summary>
    void Init()
    {
        Debug.Log("Sounder Awake");
        instance = this;
        initClips();
        InitSources();
        InitLibrary();
    }

    [ContextMenu("Initit Library")]
    public void InitLibrary()
    {
        AudioClipsLibrary = Resources.LoadAll<AudioClip>("Sounds").ToList();
        AClips = new Dictionary<string, AudioClip>();
        Library = new List<AudioLibraryItem>();
        foreach (AudioClip c in AudioClipsLibrary)
        {
            // Dictionary.Add throws on a repeated name, so two clips sharing a name stop the load.
            AClips.Add(c.name, c);
            AudioLibraryItem item = new AudioLibraryItem(c, c.name);
            Library.Add(item);
        }
    }

    void initClips()
    {
        if (AudioClipsLibrary.Count == 0)
        {
            Debug.LogError("<b>Sounder:</b> Audio Clips Library is <b>Empty</b>");
            return;
        }
        AClips = new Dictionary<string, AudioClip>();
        foreach (AudioClip c in AudioClipsLibrary)
        {
            AClips.Add(c.name, c);
        }
    }

    [ContextMenu("Init Sources")]
    public void InitSources()
    {
        if (transform.childCount != SourcesCount)
        {
            // Children are destroyed from the last index down, because DestroyImmediate removes
            // each one at once and a forward loop would skip children.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }

            sources = new AudioSource[SourcesCount];
            for (int i = 0; i < SourcesCount; i++)
            {
                GameObject source = new GameObject("Source" + (i + 1));
                source.transform.parent = transform;
                source.transform.localPosition = Vector3.zero;
                sources[i] = source.AddComponent<AudioSource>();
                sources[i].playOnAwake = false;
                sources[i].loop = false;
            }
        }
        else
        {
            sources = GetComponentsInChildren<AudioSource>();
        }
    }

    public void Play(string name)
    {
        Play(name, 1);
    }

    public void Play(string name, float volume)
    {
        // An unknown name throws KeyNotFoundException. When every source is busy, a random one is
        // cut off and reused; the int Random.Range excludes SourcesCount, so the index stays in
        // range.
        AudioClip clip = AClips[name];
        foreach(AudioSource s in sources)
        {
            if (!s.isPlaying)
            {
                s.clip = clip;
                s.loop = false;
                s.volume = volume;
                s.Play();
                return;
            }
        }
        AudioSource sr = sources[Random.Range(0, SourcesCount)];
        sr.clip = clip;
        sr.loop = false;
        sr.volume = volume;
        sr.Play();
    }

    public bool IsPlaying(string name)
    {
        AudioClip clip = AClips[name];
        foreach (AudioSource s in sources)
        {
            if (s.clip == clip && s.isPlaying)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works like Play, but loops and always plays at full volume.
    /// </summary>
    public void PlayLoop(string name)
    {
        AudioClip clip = AClips[name];
        foreach (AudioSource s in sources)
        {
            if (!s.isPlaying)
            {
                s.clip = clip;
                s.loop = true;
                s.volume = 1f;
                s.Play();
                return;
            }
        }
        AudioSource sr = sources[Random.Range(0, SourcesCount)];
        sr.clip = clip;
        sr.loop = true;
        sr.volume = 1f;
        sr.Play();
    }

    public void Stop(string Name)
    {
        foreach (AudioSource s in sources)
        {
            // Stops every source whose current clip has this name, so all overlapping copies end.
            if (s.clip != null && s.clip.name == Name)
            {
                s.Stop();
            }
        }
    }

    public void StopAll(bool inScene = false)
    {
        foreach (AudioSource s in sources)
        {
            s.Stop();
        }
        if (inScene)
        {
            // FindObjectsOfTypeAll also returns inactive and non-scene AudioSources, so these are
            // stopped too.
            Object[] oS = FindObjectsOfTypeAll(typeof(AudioSource));
            foreach (AudioSource s in oS)
            {
                s.Stop();
            }
        }
    }
}
