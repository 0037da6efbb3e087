/*
 * Plays the game's clips: id 4 is the music and loops, the others are effects played once.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public static SoundController instance;

    public AudioClip[] _clips;

    AudioSource _music;
    AudioSource _effect;

    void Awake () {
        instance = this;
        _music = gameObject.AddComponent<AudioSource>();
        _effect = gameObject.AddComponent<AudioSource>();
    }

    public void SetMute (bool isMute) {
        _music.mute = isMute;
        _effect.mute = isMute;
    }

    public void PlayMusic (int id, bool isLoop) {
        if (isLoop) {
            _music.clip = _clips[id];
            _music.loop = true;
            _music.Play();
        }
        else {
            _effect.PlayOneShot(_clips[id]);
        }
    }
}
