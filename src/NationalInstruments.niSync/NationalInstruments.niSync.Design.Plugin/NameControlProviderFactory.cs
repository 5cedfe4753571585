/*
 * Serves the name control provider to in-process native desktop targets by returning the shared
 * exported NameControlProvider, so those targets share its cached resource names.
 */
using NationalInstruments.Core;
using NationalInstruments.ExecutionFramework;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.niSync.Design.Plugin
{
    [ExportEnvoyServiceFactory(typeof(INameControlProvider))]
    [BindsToKeyword("InProcessNativeDesktopTarget")]
    public class NameControlProviderFactory : EnvoyServiceFactory
    {
        protected override EnvoyService CreateService()
        {
            return Host.GetSharedExportedValue<NameControlProvider>();
        }
    }
}
