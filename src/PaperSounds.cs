using UnityEngine;

// Written by hand in place of the code that the sound tool (Tools > Sounds) generates: the enum of the
// game's sounds (in the order of PaperSounds.GetSources), its SoundManager extension and the asset class.

public enum PaperSoundsEnum
{
    interface_5prct,
    interface_barfill,
    interface_closemenu,
    interface_coinsindapocket,
    interface_openmenu,
    interface_selectskin,
    interface_startgame,
    player_start
}

public static class PaperSoundsSoundManagerExtension
{
    public static void Play(this SoundManager soundManager, PaperSoundsEnum sound, SoundManager.Parameters parameters = null)
    {
        soundManager.Play((int)sound, parameters);
    }

    public static void Stop(this SoundManager soundManager, PaperSoundsEnum sound, bool fade = false)
    {
        soundManager.Stop((int)sound, fade);
    }
}

public class PaperSounds : SoundParameters
{
    public AudioClip interface_5prct;
    public AudioClip interface_barfill;
    public AudioClip interface_closemenu;
    public AudioClip interface_coinsindapocket;
    public AudioClip interface_openmenu;
    public AudioClip interface_selectskin;
    public AudioClip interface_startgame;
    public AudioClip player_start;

    public override AudioClip[] GetSources()
    {
        return new AudioClip[] { interface_5prct, interface_barfill, interface_closemenu, interface_coinsindapocket, interface_openmenu, interface_selectskin, interface_startgame, player_start };
    }
}
