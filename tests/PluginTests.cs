/*
 * Runs the niSync plug-in against the stubbed editor and the in-memory hardware database. xUnit
 * builds a new PluginTests for each test, and the constructor composes the plug-in assembly and
 * takes the name-control provider from its envoy service factory. The class also serves as the
 * control and literal context, so its Type ("niSync", "niSync") selects the plug-in's refnum
 * entries. The device tests add property bags to the process-wide HardwareManager.LocalInstance
 * and read the results back through GetResourcesAsync and HaveResourcesChanged.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.ExecutionFramework;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.SystemApi;
using NationalInstruments.SystemApi.Hardware;
using NationalInstruments.VI.SourceModel;
using Xunit;

namespace NationalInstruments.niSync.Design.Plugin.Tests
{
    public class PluginTests : ICreateControlContext, ICreateLiteralContext
    {
        private readonly CompositionHost _host = new CompositionHost(new AssemblyCatalog(typeof(NameControlProvider).Assembly));
        private readonly InstanceDataDictionary _instanceData = new InstanceDataDictionary();
        /// <summary>
        /// This is a singleton shared by every test, so items one test leaves behind are visible to
        /// the others. KeepsTheListCurrentOnNISyncChangesOnly leaves only the renamed Dev9 (model
        /// 1234), which the provider never lists.
        /// </summary>
        private readonly HardwareManager _hardware = HardwareManager.LocalInstance;
        private readonly INameControlProvider _provider;

        public PluginTests()
        {
            // Host is set before GetService, in the same order that example/Program.cs follows.
            var factory = _host.GetExportedValue<EnvoyServiceFactory>();
            factory.Host = _host;
            _provider = (INameControlProvider)factory.GetService();
        }

        /// <summary>
        /// Both factories key their builders on this pair through GetRefnumUdrNamespace and
        /// GetRefnumUdrClass, so a different pair finds no entry.
        /// </summary>
        public NIType Type { get; } = new NIType("niSync", "niSync");

        [Fact]
        public async Task ListsPresentNISyncDevicesByAliasElseNameSorted()
        {
            // Traced against the expected list: Zeta and Alpha are listed by alias. PXI1Slot3 and
            // PXI1Slot4 have no alias and are listed by name, as is PXI1Slot2, whose alias is
            // empty. Unknown status still counts, so only NotPresent "Gone" and the non-niSync
            // Dev1 drop out. Ordinal order then gives Alpha, PXI1Slot2, PXI1Slot3, PXI1Slot4,
            // Zeta.
            var devices = new[]
            {
                Device(30182, "PXI1Slot9", "Zeta"),
                Device(29435, "PXI1Slot3"),
                Device(29701, "PXI1Slot2", "", IsPresentStatus.Present),
                Device(29702, "PXI1Slot5", "Alpha"),
                Device(30181, "PXI1Slot4"),
                Device(29701, "PXI1Slot7", "Gone", IsPresentStatus.NotPresent),
                Device(1234, "Dev1"),
            };
            Array.ForEach(devices, _hardware.AddItem);

            Assert.Equal(new[] { "Alpha", "PXI1Slot2", "PXI1Slot3", "PXI1Slot4", "Zeta" }, await ListAsync());
            Assert.Equal(new[] { "niSync" }, _provider.SupportedUdrNamespaces);
            // Removes the devices so they do not leak into the other tests through the shared
            // manager.
            Array.ForEach(devices, _hardware.RemoveItem);
        }

        [Fact]
        public async Task KeepsTheListCurrentOnNISyncChangesOnly()
        {
            // The first listing sets the baseline, after which the provider reports no change.
            await ListAsync();
            Assert.False(Changed());
            var other = Device(1234, "Dev9");
            // Adding or changing a device of a non-niSync model does not mark the list as changed.
            _hardware.AddItem(other);
            _hardware.ChangeItem(other, Device(1234, "Dev9", "Other"));
            Assert.False(Changed());

            var sync = Device(29701, "PXI1Slot6");
            _hardware.AddItem(sync);
            Assert.True(Changed());
            // Listing again clears the change flag, as the false result after the next step shows.
            Assert.Equal(new[] { "PXI1Slot6" }, await ListAsync());
            var present = Device(29701, "PXI1Slot6", "", IsPresentStatus.Present);
            // Only the status moves from Unknown to Present, and the shown name stays PXI1Slot6,
            // so no change is reported.
            _hardware.ChangeItem(sync, present);
            Assert.False(Changed());

            var renamed = Device(29701, "PXI1Slot6", "SyncC");
            // The new alias changes the shown name to SyncC, which does count as a change.
            _hardware.ChangeItem(present, renamed);
            Assert.True(Changed());
            Assert.Equal(new[] { "SyncC" }, await ListAsync());

            _hardware.RemoveItem(renamed);
            Assert.True(Changed());
            Assert.Empty(await ListAsync());
            // Refresh marks a change even though the list was just read and nothing in it differs.
            _provider.Refresh(_instanceData, null);
            Assert.True(Changed());
        }

        [Fact]
        public void GivesTheSmallAndTheLargeIcon()
        {
            // The Width attribute tells the two nine-grid icons apart: 16 for Small and 24 for
            // Large.
            Assert.Equal("16", (string)_provider.GetIcon(_instanceData, null, NameControlIconSize.Small, null).Xml.Attribute("Width"));
            Assert.Equal("24", (string)_provider.GetIcon(_instanceData, null, NameControlIconSize.Large, null).Xml.Attribute("Width"));
        }

        [Fact]
        public void CreatesTheNISyncControl()
        {
            var control = (IONameControlModel)_host.GetExportedValue<RefnumControlFactory>().CreateControl(this);
            Assert.Equal(("niSync", "niSync"), (control.UdrNamespace, control.UdrClass));
            Assert.Equal((175, 24, 24), (control.Width, control.Height, control.MinHeight));
            Assert.True(control.ShowUserRefresh && control.AllowUndefinedValues && !control.ShowType);
        }

        [Fact]
        public void CreatesTheNISyncConstant()
        {
            var constant = (IONameConstant)_host.GetExportedValue<RefnumLiteralFactory>().CreateLiteral(this);
            Assert.Equal(("niSync", "niSync"), (constant.UdrNamespace, constant.UdrClass));
            Assert.Equal((140, 30), (constant.Width, constant.Height));
            Assert.True(constant.ShowType && constant.AllowUndefinedValues);
            // Assert.Single fails unless exactly one facade was added, and IsType then requires
            // that exact class.
            Assert.IsType<IONameConstantBehavior>(Assert.Single(constant.LiteralFacades));
        }

        [Fact]
        public void LoadsBothPalettesWithTheNISyncItem()
        {
            // Element("Item") takes the first Item child of each palette root. The names are
            // sorted before comparing, so the order in which the container returns the loaders
            // does not matter.
            var items = _host.GetExportedValues<ResourcePaletteLoader>().Select(loader => loader.Load().Element("Item")).ToList();
            Assert.Equal(new[] { "niSync constant", "niSync control" }, items.Select(item => (string)item.Attribute("Name")).OrderBy(name => name));
            Assert.All(items, item => Assert.Equal("niSync", (string)item.Attribute("UdrNamespace")));
        }

        /// <summary>
        /// Each call passes the test's shared instance data and a null target, as the provider is
        /// used throughout these tests.
        /// </summary>
        private async Task<string[]> ListAsync() => (await _provider.GetResourcesAsync(_instanceData, null)).Select(resource => resource.Name).ToArray();

        private bool Changed() => _provider.HaveResourcesChanged(_instanceData, null);

        /// <summary>
        /// The status defaults to Unknown, which the provider still lists, and an empty alias makes
        /// it fall back to the name.
        /// </summary>
        private static PropertyBag Device(uint model, string name, string alias = "", IsPresentStatus status = IsPresentStatus.Unknown) => new PropertyBag
        {
            [AttributeTag.ModelNumber] = model,
            [AttributeTag.DriverItemName0] = name,
            [AttributeTag.DriverUserAlias0] = alias,
            [AttributeTag.IsPresentStatus] = status,
        };
    }
}
