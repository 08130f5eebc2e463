/*
 * Static, PlayerPrefs-backed reactive toggles for sound, music, vibration, camera and light. The
 * static constructor binds each one: on subscription it loads the stored value, and every value is
 * written back as 0 or 1 under its key. Camera and light exclude each other.
 */
using UniRx;
using UnityEngine;

public class VPreferences
{

    /// <summary>
    /// Static field initializers run before this body, so all five properties already exist when
    /// they are wired here.
    /// </summary>
    static VPreferences()
    {
        soundEnabled.DoOnSubscribe(delegate
        {
            soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
        }).Select(delegate (bool b)
        {
            return b ? 1 : 0;
        }).Subscribe(delegate (int i)
        {
            PlayerPrefs.SetInt("SoundEnabled", i);
        });
        musicEnabled.DoOnSubscribe(delegate
        {
            musicEnabled.Value = (PlayerPrefs.GetInt("MusicEnabled", 1) > 0);
        }).Select(delegate (bool b)
        {
            return b ? 1 : 0;
        }).Subscribe(delegate (int i)
        {
            PlayerPrefs.SetInt("MusicEnabled", i);
        });
        vibrationEnabled.DoOnSubscribe(delegate
        {
            vibrationEnabled.Value = (PlayerPrefs.GetInt("VibrationEnabled", 1) > 0);
        }).Select(delegate (bool b)
        {
            return b ? 1 : 0;
        }).Subscribe(delegate (int i)
        {
            PlayerPrefs.SetInt("VibrationEnabled", i);
        });
        cameraEnabled.DoOnSubscribe(delegate
        {
            // Camera is the only toggle that defaults to off when no key is stored.
            cameraEnabled.Value = (PlayerPrefs.GetInt("CameraEnabled", 0) > 0);
        }).Select(delegate (bool b)
        {
            return b ? 1 : 0;
        }).Subscribe(delegate (int i)
        {
            PlayerPrefs.SetInt("CameraEnabled", i);
            // Turning camera on forces light off, and the light handler does the reverse. If both
            // keys hold 1 at startup, light is bound last, so it switches camera off and
            // CameraEnabled is rewritten as 0.
            lightEnabled.Value &= !cameraEnabled.Value;
        });
        lightEnabled.DoOnSubscribe(delegate
        {
            lightEnabled.Value = (PlayerPrefs.GetInt("LightEnabled", 1) > 0);
        }).Select(delegate (bool b)
        {
            return b ? 1 : 0;
        }).Subscribe(delegate (int i)
        {
            PlayerPrefs.SetInt("LightEnabled", i);
            cameraEnabled.Value &= !lightEnabled.Value;
        });
    }

    public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);

    public static BoolReactiveProperty musicEnabled = new BoolReactiveProperty(true);

    public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);

    public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);

    public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);
}
