// Plays the LabVIEW NXG editor with the niSync plug-in. Each argument adds a device: MODEL:NAME[:ALIAS]
using System;
using System.ComponentModel.Composition.Hosting;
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

// The catalog holds only the plug-in's assembly, so each export asked for below is one the plug-in
// declares under the editor's base types.
var host = new CompositionHost(new AssemblyCatalog(typeof(NationalInstruments.niSync.Design.Plugin.NameControlProvider).Assembly));
foreach (var loader in host.GetExportedValues<ResourcePaletteLoader>())
{
    Console.WriteLine(loader.Load());
}
// The factory picks its builder by the context's NIType pair, so Context must give ("niSync",
// "niSync"). The cast assumes that builder returns an IONameControlModel.
var c = (IONameControlModel)host.GetExportedValue<RefnumControlFactory>().CreateControl(new Context());
Console.WriteLine($"Control {c.UdrNamespace}/{c.UdrClass} {c.Width}x{c.Height} min {c.MinHeight} refresh {c.ShowUserRefresh} type {c.ShowType} undefined {c.AllowUndefinedValues}");
var l = (IONameConstant)host.GetExportedValue<RefnumLiteralFactory>().CreateLiteral(new Context());
// LiteralFacades[0] expects the plug-in to have added at least one facade to the constant.
Console.WriteLine($"Constant {l.UdrNamespace}/{l.UdrClass} {l.Width}x{l.Height} type {l.ShowType} undefined {l.AllowUndefinedValues} {l.LiteralFacades[0]}");

foreach (var arg in args)
{
    // For example, "29701:PXI1Slot2:SyncA" gives model 29701, name PXI1Slot2 and alias SyncA. A
    // missing name throws IndexOutOfRangeException, and a non-numeric model makes uint.Parse
    // throw.
    var parts = arg.Split(':');
    // An empty alias makes the provider list the device by its name.
    HardwareManager.LocalInstance.AddItem(new PropertyBag
    {
        [AttributeTag.ModelNumber] = uint.Parse(parts[0]),
        [AttributeTag.DriverItemName0] = parts[1],
        [AttributeTag.DriverUserAlias0] = parts.Length > 2 ? parts[2] : "",
    });
}
var factory = host.GetExportedValue<EnvoyServiceFactory>();
// Host is set before GetService, the same order PluginTests follows.
factory.Host = host;
var provider = (INameControlProvider)factory.GetService();
// As the tests show, only niSync models that are not NotPresent come back, each named by alias or
// else by name, in sorted order.
foreach (var resource in await provider.GetResourcesAsync(new InstanceDataDictionary(), null))
{
    Console.WriteLine(resource.Name);
}
Console.WriteLine(provider.GetIcon(null, null, NameControlIconSize.Small, null).Xml);

internal class Context : ICreateControlContext, ICreateLiteralContext
{
    public NIType Type { get; } = new NIType("niSync", "niSync");
}
