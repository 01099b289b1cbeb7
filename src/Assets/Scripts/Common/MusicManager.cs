using UnityEngine;

/// <summary>
/// Sets the volume of the music and of the other sounds.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    public AudioSource Music;

    public float MusicVolume
    {
        get { return Music.volume; }
        set { Music.volume = value; }
    }

    public float SfxVolume
    {
        set
        {
            foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
            {
                if (source != Music)
                {
                    source.volume = value;
                }
            }
        }
    }
}
