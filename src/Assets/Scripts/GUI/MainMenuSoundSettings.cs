/*
 * Lets the player change sound-effect and music volume one percent at a time with four long-press
 * buttons. Awake subscribes each button's ButtonHeld event, looks up the SfxValue and MusicValue
 * text meshes among the children (deactivated ones included), shows the stored GameState values
 * and pushes them to MusicManager. Each handler then moves its GameState value by one within 0 to
 * 100, rewrites its label and updates the mixer the same way.
 */
using UnityEngine;

public class MainMenuSoundSettings : GameBaseBehaviour
{
    public GUIButtonLongPress SoundsDown;
    public GUIButtonLongPress SoundsUp;
    public GUIButtonLongPress MusicDown;
    public GUIButtonLongPress MusicUp;
    private TextMesh _sfxValue;
    private TextMesh _musicValue;
    protected override void Awake()
    {
        SoundsDown.ButtonHeld += SoundsDown_ButtonHeld;
        SoundsUp.ButtonHeld += SoundsUp_ButtonHeld;
        MusicDown.ButtonHeld += MusicDown_ButtonHeld;
        MusicUp.ButtonHeld += MusicUp_ButtonHeld;

        _sfxValue = Radical.FindChildIncludingDeactivated(transform, "SfxValue").gameObject.GetComponent<TextMesh>();
        _sfxValue.text = GameState.SfxVolume + "%";
        _musicValue = Radical.FindChildIncludingDeactivated(transform, "MusicValue").gameObject.GetComponent<TextMesh>();
        _musicValue.text = GameState.MusicVolume + "%";

        // GameState holds whole percentages while MusicManager takes a fraction, so dividing by
        // 100.0f turns 75 into 0.75.
        MusicManager.Instance.MusicVolume = GameState.MusicVolume / 100.0f;
        MusicManager.Instance.SfxVolume = GameState.SfxVolume / 100.0f;
    }

    private void MusicUp_ButtonHeld(object sender, System.EventArgs e)
    {
        // Upper bound check: once the value reaches 100, further held events leave everything
        // unchanged.
        if (GameState.MusicVolume < 100)
        {
            GameState.MusicVolume++;
            _musicValue.text = GameState.MusicVolume + "%";
            MusicManager.Instance.MusicVolume = GameState.MusicVolume / 100.0f;
        }
    }

    private void MusicDown_ButtonHeld(object sender, System.EventArgs e)
    {
        // Lower bound check: at 0 the value, label and mixer stay as they are.
        if (GameState.MusicVolume > 0)
        {
            GameState.MusicVolume--;
            _musicValue.text = GameState.MusicVolume + "%";
            MusicManager.Instance.MusicVolume = GameState.MusicVolume / 100.0f;
        }
    }

    private void SoundsUp_ButtonHeld(object sender, System.EventArgs e)
    {
        if (GameState.SfxVolume < 100)
        {
            GameState.SfxVolume++;
            _sfxValue.text = GameState.SfxVolume + "%";
            MusicManager.Instance.SfxVolume = GameState.SfxVolume / 100.0f;
        }
    }

    private void SoundsDown_ButtonHeld(object sender, System.EventArgs e)
    {
        if (GameState.SfxVolume > 0)
        {
            GameState.SfxVolume--;
            _sfxValue.text = GameState.SfxVolume + "%";
            MusicManager.Instance.SfxVolume = GameState.SfxVolume / 100.0f;
        }
    }
}
