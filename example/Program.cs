// Plays the LabVIEW NXG editor: composes the plug-in, uses each of its parts and prints what it gets.
// Each argument adds one device: MODEL:NAME[:ALIAS]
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

var host = new CompositionHost(new AssemblyCatalog(typeof(NationalInstruments.niSync.Design.Plugin.NameControlProvider).Assembly));
foreach (var loader in host.GetExportedValues<ResourcePaletteLoader>())
{
    Console.WriteLine(loader.Load());
}

var context = new Context();
var control = (IONameControlModel)host.GetExportedValue<RefnumControlFactory>().CreateControl(context);
Console.WriteLine($"Control: {control.UdrNamespace}/{control.UdrClass} {control.Width}x{control.Height} min height {control.MinHeight}, user refresh {control.ShowUserRefresh}, type {control.ShowType}, undefined values {control.AllowUndefinedValues}");
var constant = (IONameConstant)host.GetExportedValue<RefnumLiteralFactory>().CreateLiteral(context);
Console.WriteLine($"Constant: {constant.UdrNamespace}/{constant.UdrClass} {constant.Width}x{constant.Height}, type {constant.ShowType}, undefined values {constant.AllowUndefinedValues}, facade {constant.LiteralFacades[0].GetType().Name}");

foreach (var arg in args)
{
    var parts = arg.Split(':');
    var device = new PropertyBag { [AttributeTag.ModelNumber] = uint.Parse(parts[0]), [AttributeTag.DriverItemName0] = parts[1] };
    if (parts.Length > 2)
    {
        device[AttributeTag.DriverUserAlias0] = parts[2];
    }
    HardwareManager.LocalInstance.AddItem(device);
}

var factory = host.GetExportedValue<EnvoyServiceFactory>();
factory.Host = host;
var provider = (INameControlProvider)factory.GetService();
foreach (var resource in await provider.GetResourcesAsync(new InstanceDataDictionary(), null))
{
    Console.WriteLine(resource.Name);
}
Console.WriteLine(provider.GetIcon(null, null, NameControlIconSize.Small, null).Xml);

internal class Context : ICreateControlContext, ICreateLiteralContext
{
    public NIType Type { get; } = new NIType("niSync", "niSync");
}
