/*
 * Names that identify the niSync refnum type to the factories.
 */
namespace NationalInstruments.niSync.Design.Plugin
{
    public static class niSyncRefnumConstants
    {
        public const string Namespace = "niSync";
        public const string SessionClassName = "niSync";
    }
}
