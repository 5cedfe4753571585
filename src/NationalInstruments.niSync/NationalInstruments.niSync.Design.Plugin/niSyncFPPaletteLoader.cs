using System.ComponentModel.Composition;
using NationalInstruments.SourceModel;

namespace NationalInstruments.niSync.Design.Plugin
{
    /// <summary>
    /// Exports the default palette data for niSync.
    /// </summary>
    [ExportPaletteLoader("Panel")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata("ExportIdentifier", "ProductLevel:Base")]
    public class niSyncFPPaletteLoader : ResourcePaletteLoader
    {
        /// <summary>
        /// The resource path for this category.
        /// </summary>
        protected override string ResourcePath
        {
            // Must match the embedded palette XML's full manifest name.
            get { return "NationalInstruments.niSync.Design.Plugin.Resources.niSyncFPPalette.xml"; }
        }
    }
}
