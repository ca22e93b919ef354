using Assets.Scripts.Game.UI.Views.Settings;
using Assets.Scripts.NewSystem;
using Localization;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The language and sound settings, through the settings' own switches.</summary>
    public class SettingsServicesTests : StartedGameTest
    {
        [Fact]
        public void TextsFollowTheLanguageChosenInSettingsAndTheChoiceIsKept()
        {
            Restart(SystemLanguage.Russian);
            Assert.Equal(SystemLanguage.Russian, LocalizationDB.currentLanguage);
            Assert.Equal("Уровень", LocalizationDB.Localize("Level"));
            Assert.Equal("Find the golden nut", LocalizationDB.Localize("Find the golden nut"));

            TMP_Dropdown dropdown = null;
            TextMeshProUGUI header = null;
            Engine.Build(() =>
            {
                dropdown = new GameObject("Language").AddComponent<TMP_Dropdown>();
                dropdown.gameObject.AddComponent<SettingsLanguageSwitch>().dropDown = dropdown;
                header = new GameObject("Header").AddComponent<TextMeshProUGUI>();
                header.gameObject.AddComponent<LocalizeText>().LocalizationTag = "@@ToBeContinued3";
            });
            Frames(1);
            Assert.Equal(1, dropdown.value);
            Assert.Equal("Продолжение следует...", header.text);

            dropdown.value = 0;
            Assert.Equal(SystemLanguage.English, LocalizationDB.currentLanguage);
            header.GetComponent<LocalizeText>().Localize();
            Assert.Equal("To be continued...", header.text);

            Restart(SystemLanguage.Russian);
            Assert.Equal(SystemLanguage.English, LocalizationDB.currentLanguage);
        }

        [Fact]
        public void SoundSwitchesMuteTheirLayersTellTheSwitchersAndAreKept()
        {
            StartGame();
            GameObject musicOff = null, fxOff = null;
            MusicSwitcher music = null;
            FxSwitcher fx = null;
            var statusImage = typeof(BaseSwitcher).GetField("_statusImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Engine.Build(() =>
            {
                musicOff = new GameObject("MusicOff");
                music = new GameObject("Music").AddComponent<MusicSwitcher>();
                statusImage.SetValue(music, musicOff);
                fxOff = new GameObject("FxOff");
                fx = new GameObject("Fx").AddComponent<FxSwitcher>();
                statusImage.SetValue(fx, fxOff);
            });
            Assert.False(musicOff.activeSelf);
            Assert.False(fxOff.activeSelf);
            var stopRun = SoundService.Instance.PlayLoop(SimpleAudio.GetClip(ClipType.Run), 0f, 1f, AudioLayer.Player);
            var run = SoundService.Instance.GetComponent<AudioSource>();
            Assert.True(run.isPlaying);
            Assert.False(run.mute);

            music.OnPress();
            Assert.False(SoundService.Instance.MusicState);
            Assert.True(musicOff.activeSelf);
            Assert.False(run.mute);
            fx.OnPress();
            Assert.False(SoundService.Instance.FxState);
            Assert.True(fxOff.activeSelf);
            Assert.True(run.mute);
            stopRun();
            Frames(1);
            Assert.False(run);

            Restart();
            Assert.False(SoundService.Instance.MusicState);
            Assert.False(SoundService.Instance.FxState);
            SoundService.Instance.SwitchFxEnabledState();
            Assert.True(SoundService.Instance.FxState);
        }
    }
}
