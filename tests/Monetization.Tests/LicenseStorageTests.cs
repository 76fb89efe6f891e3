/*
 * Tests how licence keys are stored and checked: LicenseStorage over a registry,
 * BusinessLicenseStorage over a machine storage and a user storage, and packs that activate from a
 * key and read it back after a restart. Each test gets two unique current-user registry subkeys,
 * deleted in Dispose, which xUnit calls after each test. TestLicenseChecker accepts only Key, so
 * any other key is invalid.
 */
using System;
using System.Globalization;
using Monetization.Packs;
using Monetization.Services;
using Monetization.Services.TextProviders.PackInstalled;
using Xunit;

namespace Monetization.Tests
{
    public sealed class LicenseStorageTests : IDisposable
    {
        private const string Key = "TEST-KEY-0001";
        private const string ValueName = "GoldPackKey";

        /// <summary>
        /// Only the business storage test uses the second key, as the machine's storage.
        /// </summary>
        private readonly TestRegistryKey _registry = new TestRegistryKey();
        private readonly TestRegistryKey _machineRegistry = new TestRegistryKey();

        public void Dispose()
        {
            _registry.Dispose();
            _machineRegistry.Dispose();
        }

        [Fact]
        public void EnteredKeyActivatesTheGoldPackWhichStaysInstalledOnTheNextStart()
        {
            var checker = new TestLicenseChecker(Key);
            var pack = new GoldPack(new LicenseStorage(_registry, ValueName), checker);
            IPack activated = null;
            pack.Activated += p => activated = p;
            var keySetter = new PackLicenseKeySetter(pack);

            // The second, invalid key after activation must neither throw nor replace the first:
            // the restarted pack below still reads Key.
            keySetter.SetLicenseKey(Key);
            keySetter.SetLicenseKey("OTHER-KEY");
            new LastKeyActivationInfoSetter(_registry).SetLastKeyActivationTime();
            var notice = new NotifyDialogShowerFactory().CreateNotifyDialogShower(new GoldPackInstalledTextProvider());

            Assert.Same(pack, activated);
            Assert.True(pack.IsInstalled);
            // The registry does not hold the key as plain text, yet a new pack over the same
            // registry reads it back as Key, as on the next start.
            Assert.NotEqual(Key, _registry.RawValue(ValueName));
            var restarted = new GoldPack(new LicenseStorage(_registry, ValueName), checker);
            Assert.True(restarted.IsInstalled);
            Assert.Equal(Key, restarted.GetLicense().Key);
            // The activation time is stored as text parsed with the invariant culture and must
            // fall within the last minute.
            var lastActivation = DateTime.Parse(_registry.RawValue("LastKeyActivationTime"), CultureInfo.InvariantCulture);
            Assert.InRange(lastActivation, DateTime.Now.AddMinutes(-1), DateTime.Now.AddSeconds(1));
            // The notice is a WPF dialog: the run stops at its interface.
            Assert.IsType<PackActivationNotifyDialogShower>(notice);
        }

        [Fact]
        public void ReadGivesEmptyWhenNothingIsStoredOrTheRegistryFails()
        {
            // Save and Delete on a registry that throws on open must not throw themselves.
            var failing = new LicenseStorage(new FailingRegedit(), ValueName);
            failing.Save(Key);
            failing.Delete();

            // An empty registry and a failing one both read as an empty string.
            Assert.Equal(string.Empty, new LicenseStorage(_registry, ValueName).Read());
            Assert.Equal(string.Empty, failing.Read());
        }

        [Fact]
        public void DeletedKeyReadsBackAsAValueNoPackAccepts()
        {
            var storage = new LicenseStorage(_registry, ValueName);
            storage.Save(Key);

            storage.Delete();

            // After Delete the value reads as neither empty nor the key, and a pack over that
            // storage is not installed.
            Assert.NotEqual(string.Empty, storage.Read());
            Assert.NotEqual(Key, storage.Read());
            Assert.False(new GoldPack(storage, new TestLicenseChecker(Key)).IsInstalled);
        }

        [Fact]
        public void BusinessStorageReadsTheMachineKeyFirstAndWritesOnlyTheUsersKey()
        {
            var machine = new LicenseStorage(_machineRegistry, ValueName);
            var user = new LicenseStorage(_registry, ValueName);
            var storage = new BusinessLicenseStorage(machine, user);

            // Saving through the business storage writes only the user's storage.
            storage.Save(Key);
            Assert.Equal(Key, storage.Read());
            Assert.Equal(string.Empty, machine.Read());

            // Once the machine storage holds a key, Read returns it ahead of the user's.
            machine.Save("MACHINE-KEY");
            Assert.Equal("MACHINE-KEY", storage.Read());

            // Delete leaves the machine key alone and changes only the user's.
            storage.Delete();
            Assert.Equal("MACHINE-KEY", machine.Read());
            Assert.NotEqual(Key, user.Read());
        }

        /// <summary>
        /// Two cases: an unknown key, and the valid key marked as activated on another PC; both
        /// leave the pack uninstalled, raise no Activated and store nothing.
        /// </summary>
        [Theory]
        [InlineData("UNKNOWN-KEY", false)]
        [InlineData(Key, true)]
        public void ActivationIsRefusedForAKeyThatCannotBeUsedOnThisPc(string key, bool activatedOnOtherPc)
        {
            var storage = new LicenseStorage(_registry, ValueName);
            var pack = new BasePack(storage, new TestLicenseChecker(Key) { ActivatedOnOtherPc = activatedOnOtherPc });
            var activations = 0;
            pack.Activated += p => activations++;

            pack.Activate(key);

            Assert.False(pack.IsInstalled);
            Assert.Equal(0, activations);
            Assert.Equal(string.Empty, storage.Read());
        }

        [Fact]
        public void InstalledPackRefusesASecondActivation()
        {
            var pack = new BasePack(new LicenseStorage(_registry, ValueName), new TestLicenseChecker(Key));
            pack.Activate(Key);

            // A second Activate on an installed pack throws InvalidOperationException, even with
            // the same key.
            Assert.Throws<InvalidOperationException>(() => pack.Activate(Key));
        }

        [Fact]
        public void KeyJudgedInvalidIsDeletedFromStorage()
        {
            var storage = new LicenseStorage(_registry, ValueName);
            var checker = new TestLicenseChecker(Key);
            var pack = new GoldPack(storage, checker);
            pack.Activate(Key);

            // Revoke makes the checker reject Key and raises LicenseInvalid; the pack reacts at
            // once, uninstalling itself and replacing the stored key.
            checker.Revoke();

            Assert.False(pack.IsInstalled);
            Assert.NotEqual(Key, storage.Read());
        }
    }
}
