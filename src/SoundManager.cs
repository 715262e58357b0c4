/*
 * Plays named sound effects through a static instance. Awake adds one AudioSource per clip in
 * audioSFX, and Play starts the first source whose clip name matches. An unknown name plays
 * nothing, and a playing clip restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public List<AudioClip> audioSFX;
    private List<AudioSource> listSound;
    void Awake()
    {
        instance = this;
        listSound = new List<AudioSource>();
        for (int i = 0; i < audioSFX.Count; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = audioSFX[i];
            listSound.Add(source);
        }
    }

    public void Play(string name)
    {
            foreach (AudioSource item in listSound)
            {
                if (item.clip.name == name)
                {
                    item.Play();
                    break;
                }
            }
    }
}
