using System.ComponentModel.Composition;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;

namespace NationalInstruments.niSync.Design.Plugin
{
    /// <summary>
    /// Exports the default palette data for niSync.
    /// </summary>
    [ExportPaletteLoader("Diagram")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata("ExportIdentifier", "ProductLevel:Base")]
    [BindsToKeyword("NativeTarget")]
    public class niSyncBDPaletteLoader : ResourcePaletteLoader
    {
        /// <summary>
        /// The resource path for this category.
        /// </summary>
        protected override string ResourcePath
        {
            // Manifest resource name. It must match the embedded XML's full name, including
            // default namespace and folder.
            get { return "NationalInstruments.niSync.Design.Plugin.Resources.niSyncBDPalette.xml"; }
        }
    }
}
