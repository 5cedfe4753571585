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
        private readonly HardwareManager _hardware = HardwareManager.LocalInstance;

        public NIType Type { get; } = new NIType("niSync", "niSync");

        [Fact]
        public async Task ListsPresentNISyncDevicesByAliasElseNameSorted()
        {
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
            foreach (var device in devices)
            {
                _hardware.AddItem(device);
            }
            var provider = GetProvider();

            Assert.Equal(new[] { "Alpha", "PXI1Slot2", "PXI1Slot3", "PXI1Slot4", "Zeta" }, await ListAsync(provider));
            Assert.Equal(new[] { "niSync" }, provider.SupportedUdrNamespaces);
            foreach (var device in devices)
            {
                _hardware.RemoveItem(device);
            }
        }

        [Fact]
        public async Task KeepsTheListCurrentOnNISyncChangesOnly()
        {
            var provider = GetProvider();
            await ListAsync(provider);
            Assert.False(provider.HaveResourcesChanged(_instanceData, null));

            var other = Device(1234, "Dev9");
            _hardware.AddItem(other);
            _hardware.ChangeItem(other, Device(1234, "Dev9", "Other"));
            Assert.False(provider.HaveResourcesChanged(_instanceData, null));

            var sync = Device(29701, "PXI1Slot6");
            _hardware.AddItem(sync);
            Assert.True(provider.HaveResourcesChanged(_instanceData, null));
            Assert.Contains("PXI1Slot6", await ListAsync(provider));
            var present = Device(29701, "PXI1Slot6", "", IsPresentStatus.Present);
            _hardware.ChangeItem(sync, present);
            Assert.False(provider.HaveResourcesChanged(_instanceData, null));

            var renamed = Device(29701, "PXI1Slot6", "SyncC");
            _hardware.ChangeItem(present, renamed);
            Assert.True(provider.HaveResourcesChanged(_instanceData, null));
            var names = await ListAsync(provider);
            Assert.Contains("SyncC", names);
            Assert.DoesNotContain("PXI1Slot6", names);

            _hardware.RemoveItem(renamed);
            Assert.True(provider.HaveResourcesChanged(_instanceData, null));
            Assert.DoesNotContain("SyncC", await ListAsync(provider));

            provider.Refresh(_instanceData, null);
            Assert.True(provider.HaveResourcesChanged(_instanceData, null));
        }

        [Fact]
        public void GivesTheSmallAndTheLargeIcon()
        {
            var provider = GetProvider();
            Assert.Equal("16", (string)provider.GetIcon(_instanceData, null, NameControlIconSize.Small, null).Xml.Attribute("Width"));
            Assert.Equal("24", (string)provider.GetIcon(_instanceData, null, NameControlIconSize.Large, null).Xml.Attribute("Width"));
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
            Assert.IsType<IONameConstantBehavior>(Assert.Single(constant.LiteralFacades));
        }

        [Fact]
        public void LoadsBothPalettesWithTheNISyncItem()
        {
            var items = _host.GetExportedValues<ResourcePaletteLoader>().Select(loader => loader.Load().Element("Item")).ToList();
            Assert.Equal(new[] { "niSync constant", "niSync control" }, items.Select(item => (string)item.Attribute("Name")).OrderBy(name => name));
            Assert.All(items, item => Assert.Equal("niSync", (string)item.Attribute("UdrNamespace")));
        }

        private INameControlProvider GetProvider()
        {
            var factory = _host.GetExportedValue<EnvoyServiceFactory>();
            factory.Host = _host;
            return (INameControlProvider)factory.GetService();
        }

        private async Task<string[]> ListAsync(INameControlProvider provider)
        {
            return (await provider.GetResourcesAsync(_instanceData, null)).Select(resource => resource.Name).ToArray();
        }

        private static PropertyBag Device(uint model, string name, string alias = "", IsPresentStatus status = IsPresentStatus.Unknown)
        {
            return new PropertyBag
            {
                [AttributeTag.ModelNumber] = model,
                [AttributeTag.DriverItemName0] = name,
                [AttributeTag.DriverUserAlias0] = alias,
                [AttributeTag.IsPresentStatus] = status,
            };
        }
    }
}
