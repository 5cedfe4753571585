// Stand-in for the LabVIEW NXG editor: only the types and members that the niSync plug-in and its example call.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using NationalInstruments.Core;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.VI.SourceModel;

namespace NationalInstruments.Core
{
    public class BindsToKeywordAttribute(string keyword) : Attribute;

    public class CompositionHost(AssemblyCatalog catalog) : CompositionContainer(catalog)
    {
        public T GetSharedExportedValue<T>() => GetExportedValue<T>();
    }

    public static class ResourceHelpers
    {
        public static Uri MakeResourceUri(Type type, string path) => new Uri(Path.Combine(Path.GetDirectoryName(type.Assembly.Location), path));
    }

    public class NineGridData
    {
        public XElement Xml { get; private set; }

        public static NineGridData FromUri(Uri uri) => new NineGridData { Xml = XElement.Load(uri.LocalPath) };
    }
}

namespace System.Windows.Media
{
    /// <summary>
    /// In this stub ImageSource is an empty abstract class, unlike WPF's, which derives from
    /// Animatable and has Width, Height and Metadata.
    /// </summary>
    public abstract class ImageSource;
}

namespace NationalInstruments.ExecutionFramework
{
    public interface INameControlProvider
    {
        Task<IEnumerable<IONameControlResource>> GetResourcesAsync(InstanceDataDictionary instanceData, INameControlTarget target);
        IEnumerable<string> SupportedUdrNamespaces { get; }
        void Refresh(InstanceDataDictionary instanceData, INameControlTarget target);
        NineGridData GetIcon(InstanceDataDictionary instanceData, string selectedResource, NameControlIconSize iconSize, INameControlTarget target);
        bool HaveResourcesChanged(InstanceDataDictionary instanceData, INameControlTarget target);
    }

    public abstract class EditorNameControlProviderBase : EnvoyService, INameControlProvider
    {
        public abstract Task<IEnumerable<IONameControlResource>> GetResourcesAsync(InstanceDataDictionary instanceData, INameControlTarget target);
        public abstract IEnumerable<string> SupportedUdrNamespaces { get; }
        public abstract void Refresh(InstanceDataDictionary instanceData, INameControlTarget target);
        public abstract NineGridData GetIcon(InstanceDataDictionary instanceData, string selectedResource, NameControlIconSize iconSize, INameControlTarget target);
        public abstract bool HaveResourcesChanged(InstanceDataDictionary instanceData, INameControlTarget target);
    }

    public class InstanceDataDictionary;

    public interface INameControlTarget;

    public enum NameControlIconSize
    {
        Small,
        Large
    }

    public class IONameControlResource(string category, bool isValid, System.Windows.Media.ImageSource image, string name)
    {
        public string Name { get; } = name;
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    public abstract class EnvoyService;

    public abstract class EnvoyServiceFactory
    {
        public CompositionHost Host { get; set; }

        protected abstract EnvoyService CreateService();

        public EnvoyService GetService() => CreateService();
    }

    public class ExportEnvoyServiceFactoryAttribute(Type service) : ExportAttribute(typeof(EnvoyServiceFactory));
}

namespace NationalInstruments.SourceModel
{
    public class ElementCreateInfo
    {
        public static readonly ElementCreateInfo ForNew = new ElementCreateInfo();
    }

    public class ExportPaletteLoaderAttribute(string editor) : ExportAttribute(typeof(ResourcePaletteLoader));

    public abstract class ResourcePaletteLoader
    {
        protected abstract string ResourcePath { get; }

        public XElement Load()
        {
            using var stream = GetType().Assembly.GetManifestResourceStream(ResourcePath);
            return XElement.Load(stream);
        }
    }
}

namespace NationalInstruments.DataTypes
{
    public class NIType(string udrNamespace, string udrClass)
    {
        public string GetRefnumUdrNamespace() => udrNamespace;

        public string GetRefnumUdrClass() => udrClass;
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    public class UIModel
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double MinHeight { get; set; }
    }

    public class ExportControlFactoryAttribute(string editor, double version) : ExportAttribute(typeof(RefnumControlFactory));
}

namespace NationalInstruments.PanelCommon.SourceModel
{
    public interface ICreateControlContext
    {
        NIType Type { get; }
    }

    public abstract class RefnumControlFactory
    {
        private readonly Dictionary<(string, string), Func<ICreateControlContext, UIModel>> _refnums = new();

        protected void AddRefnum(string udrNamespace, string udrClass, string name, Func<UIModel> create, Action<ICreateControlContext, UIModel> configure)
        {
            _refnums[(udrNamespace, udrClass)] = context =>
            {
                var model = create();
                configure(context, model);
                return model;
            };
        }

        public UIModel CreateControl(ICreateControlContext context) => _refnums[(context.Type.GetRefnumUdrNamespace(), context.Type.GetRefnumUdrClass())](context);

        protected void ConfigureGenericNameControl(ICreateControlContext context, UIModel model)
        {
            var nameControl = (IONameControlModel)model;
            nameControl.UdrNamespace = context.Type.GetRefnumUdrNamespace();
            nameControl.UdrClass = context.Type.GetRefnumUdrClass();
        }
    }
}

namespace NationalInstruments.MocCommon.SourceModel
{
    public class IONameControlModel : UIModel
    {
        public string UdrNamespace { get; set; }
        public string UdrClass { get; set; }
        public bool AllowUndefinedValues { get; set; }
        public bool ShowUserRefresh { get; set; }
        public bool ShowType { get; set; }

        public static IONameControlModel Create(ElementCreateInfo info) => new IONameControlModel();
    }

    public class IONameConstant : Literal
    {
        public string UdrNamespace { get; set; }
        public string UdrClass { get; set; }
        public bool AllowUndefinedValues { get; set; }
        public bool ShowType { get; set; }

        public static IONameConstant Create(ElementCreateInfo info) => new IONameConstant();
    }

    public class IONameConstantBehavior
    {
        public static IONameConstantBehavior Create(ElementCreateInfo info) => new IONameConstantBehavior();
    }
}

namespace NationalInstruments.VI.SourceModel
{
    public class Literal
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public List<object> LiteralFacades { get; } = new();

        public void AddLiteralFacade(object facade) => LiteralFacades.Add(facade);
    }

    public interface ICreateLiteralContext
    {
        NIType Type { get; }
    }

    public abstract class RefnumLiteralFactory
    {
        private readonly Dictionary<(string, string), Func<ICreateLiteralContext, Literal>> _refnums = new();

        protected void AddRefnum(string udrNamespace, string udrClass, Func<ICreateLiteralContext, Literal> create) => _refnums[(udrNamespace, udrClass)] = create;

        public Literal CreateLiteral(ICreateLiteralContext context) => _refnums[(context.Type.GetRefnumUdrNamespace(), context.Type.GetRefnumUdrClass())](context);
    }

    public class ExportLiteralFactoryAttribute(double version) : ExportAttribute(typeof(RefnumLiteralFactory));
}
