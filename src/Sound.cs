/*
 * Plays named clips through 3D AudioSources parented to this object, one source per clip. Clips
 * come from the serialized list, from Add, or from Resources under FolderName on their first Play.
 * clipsDictionary maps names to clips and sourceDictionary maps clips to sources, and the two must
 * stay in step so Play's source lookup never misses.
 */
using UnityEngine;
using System.Collections.Generic;
public class Sound : Photon.MonoBehaviour
{
    [SerializeField]
    string FolderName;
    [SerializeField]
    float minDistance, maxDistance;
    [SerializeField, Range(0, 1)]
    float volume = 0.5f;
    [SerializeField]
    List<AudioClip> audioClips;
    Dictionary<string, AudioClip> clipsDictionary = new Dictionary<string, AudioClip>();
    Dictionary<AudioClip, AudioSource> sourceDictionary = new Dictionary<AudioClip, AudioSource>();

    public float Volume
    {
        get { return volume; }
        set { volume = value; }
    }

    public IEnumerable<AudioClip> AudioClips
    {
        get { return audioClips; }
    }

    public void Play(string name)
    {
        AudioClip audioClip = null;
        // An unknown name is loaded from Resources once and registered; if no clip loads, Play
        // returns silently.
        if (!clipsDictionary.ContainsKey(name))
        {
            if(FolderName.Length > 0)
            {
                audioClip = Resources.Load<AudioClip>(FolderName+"/" + name);
            }else
            {
                audioClip = Resources.Load<AudioClip>(name);
            }
            if (audioClip != null)
            {
                audioClips.Add(audioClip);
                clipsDictionary.Add(name, audioClip);
                CreateAudioSource(audioClip);
            }
            else
            {
                return;
            }
        }
        else
        {
            audioClip = clipsDictionary[name];
        }

        // A source reused by CreateAudioSource still holds no clip, so this stop-and-assign step
        // gives it the clip before it plays.
        if (sourceDictionary[audioClip].clip != audioClip)
        {
            sourceDictionary[audioClip].Stop();
            sourceDictionary[audioClip].clip = audioClip;
        }

        // Volume is copied on every Play, so a changed Volume affects only later plays.
        sourceDictionary[audioClip].volume = Volume;
        sourceDictionary[audioClip].Play();
    }

    /// <summary>
    /// Reuses any mapped source whose clip is null; otherwise creates a child source at this
    /// object's position with full 3D blend and the serialized distance range.
    /// </summary>
    void CreateAudioSource(AudioClip audioClip)
    {

        foreach (AudioSource sourceElement in sourceDictionary.Values)
        {
            if (sourceElement.clip == null)
            {
                sourceDictionary.Add(audioClip, sourceElement);
                return;
            }
        }

        AudioSource newSource = new GameObject("AudioSource " + sourceDictionary.Values.Count).AddComponent<AudioSource>();

        newSource.clip = audioClip;
        newSource.transform.SetParent(transform);
        newSource.transform.localPosition = Vector3.zero;
        newSource.spatialBlend = 1;
        newSource.minDistance = minDistance;
        newSource.maxDistance = maxDistance;
        sourceDictionary.Add(audioClip, newSource);
    }

    public void Add(string name, AudioClip audioClip)
    {
        if (!clipsDictionary.ContainsKey(name) && audioClip != null)
        {
            audioClips.Add(audioClip);
            clipsDictionary.Add(name, audioClip);
            CreateAudioSource(audioClip);
        }
    }

    /// <summary>
    /// Pairs the serialized clips with the child AudioSources in order, keyed by clip name; e.g.
    /// three clips and two child sources give the third clip a new source. Two clips with the same
    /// name make Dictionary.Add throw.
    /// </summary>
    protected void Awake()
    {
        AudioSource[] audioSource = GetComponentsInChildren<AudioSource>();
        if (audioClips != null)
            for (int i = 0; i < audioClips.Count; i++)
            {
                clipsDictionary.Add(audioClips[i].name, audioClips[i]);
                if (i < audioSource.Length)
                {
                    audioSource[i].clip = audioClips[i];
                    audioSource[i].playOnAwake = false;
                    if (audioSource[i].isPlaying)
                    {
                        audioSource[i].Stop();
                    }
                    sourceDictionary.Add(audioClips[i], audioSource[i]);
                }
                else
                {
                    CreateAudioSource(audioClips[i]);
                }
            }
    }
}
