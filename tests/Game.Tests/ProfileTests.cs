using System.IO;
using Management;
using Profiles;
using UnityEngine;
using Utils;
using Xunit;

namespace Game.Tests
{
    public class ProfileTests : GameTest
    {
        [Fact]
        public void NewProfileIsSavedAndLoadedOnTheNextStart()
        {
            Start();
            Assert.Equal(1, Managers.Profiles.Player.SessionNr);
            Managers.Profiles.Save(true, true);
            var saved = Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte);
            Assert.Equal(Managers.Profiles.Player.AccountKey, saved.AccountKey);
            Assert.True(File.Exists(Folder + "options.pref"));

            Start();
            Assert.Equal(2, Managers.Profiles.Player.SessionNr);
        }

        [Fact]
        public void SettingsXmlLoadsWithItsEconomy()
        {
            var text = ((TextAsset)Resources.Load("settings", typeof(TextAsset))).text;
            var settings = Serializer.LoadFromText<ConfigSettings>(text, Serializer.EncryptionType.None);
            Assert.True(settings.Economy.LevelUpStep > 0);
            Assert.True(settings.Economy.FlashbackAfterVideo);
        }
    }
}
