/*
 * Tests for MrAudioManager. Settings saved as "True" or "False" strings in PlayerPrefs mute its
 * sources, and the instance survives a scene load. One-shot sounds live on their own objects until
 * their clip ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class AudioTests
{
    [Fact]
    public void MusicSettingsAndOneInstance()
    {
        World.Game();
        var a = MrAudioManager.Instance;
        True(a.bgAudio.isPlaying);
        a.IsMusic = false;
        a.IsAudio = false;
        Equal("False", PlayerPrefs.GetString("IsMusic"));
        Equal("False", PlayerPrefs.GetString("IsAudio"));
        True(a.bgAudio.mute && a.normalAudio.mute && a.otherAudio.mute);
        a.IsMusic = true;
        False(a.bgAudio.mute);
        a.StopBGM();
        False(a.bgAudio.isPlaying);
        GameScene.Load();
        Host.Frame();
        Same(a, MrAudioManager.Instance);
        Single(Host.Find("AudioManager"));
        True(a.bgAudio.isPlaying);
        Empty(Host.Errors);
    }

    [Fact]
    public void SavedSettingsAndOneShotSounds()
    {
        MrAudioManager a = null;
        World.Scene(() =>
        {
            PlayerPrefs.SetString("IsAudio", "False");
            a = GameScene.Add<MrAudioManager>("A");
            a.bgAudio = GameScene.Add<AudioSource>("B", a.transform);
        });
        False(a.bgAudio.mute);
        True(a.normalAudio.mute);
        a.PlayerPlayAudio(MrAudioManager.clip_bounce);
        var s = Host.Find("PlayerAudio").Single().GetComponent<AudioSource>();
        True(s.isPlaying && s.mute);
        Equal("反弹音效", s.clip.name);
        // The PlayerAudio object must last for the clip's length, which is read from the WAV file,
        // and be gone 0.05 s after that.
        Host.Run(s.clip.length - 0.05f);
        Single(Host.Find("PlayerAudio"));
        Host.Run(0.1f);
        Empty(Host.Find("PlayerAudio"));
        // Forty calls are expected to use both death clips; ordering by name length only fixes the
        // order for the comparison.
        for (int i = 0; i < 40; i++) a.PlayDeathAudio();
        var names = Host.Find("DeathAudio").Select(g => g.GetComponent<AudioSource>().clip.name).Distinct().OrderBy(x => x.Length);
        Equal(new[] { "死亡音效", "死亡音效2" }, names);
    }
}
