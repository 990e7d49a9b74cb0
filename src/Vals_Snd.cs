/*
 * Serialized audio clip references for gameplay and interface sounds. Code plays one by reading a
 * field's loaded clip, as the title screen does with the zoom-in sound and the win screen with the
 * button sound.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_Snd {
    public RefAudioClip _snd_blow_candle;
    public RefAudioClip _snd_hit_candle_fail;
    public RefAudioClip _snd_hit_candle_success;
    public RefAudioClip _snd_hit_cherry;
    public RefAudioClip _snd_launch_candle;
    public RefAudioClip _snd_switch_cake;
    public RefAudioClip _snd_ui_button_pressed;
    public RefAudioClip _snd_boss_zoom_in;
    public RefAudioClip _snd_gift_switch;
    public RefAudioClip _snd_gift_open;
    public RefAudioClip _snd_boom_cake_normal;
    public RefAudioClip _snd_boss_hint;

    public RefAudioClip _snd_game_intro;
    public RefAudioClip _snd_game_win;
    public RefAudioClip _snd_game_fail;
    public RefAudioClip _snd_get_cherry;

    public RefAudioClip _snd_new_score;
}
