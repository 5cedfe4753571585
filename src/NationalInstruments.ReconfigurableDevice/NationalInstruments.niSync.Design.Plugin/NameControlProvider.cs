/*
 * Supplies the NI-Sync resource names shown by a name control, taken from hardware items whose
 * model number is in a fixed set and whose presence is Present or Unknown. The first request hooks
 * hardware manager events and starts a full refresh. Sorted names are then cached per instance
 * data. Hardware events clear the whole cache, after which HaveResourcesChanged reports true and
 * the next GetResourcesAsync rebuilds the list. One lock guards both the cache and the one-time
 * setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Core;
using NationalInstruments.ExecutionFramework;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SystemApi;
using NationalInstruments.SystemApi.Hardware;

namespace NationalInstruments.niSync.Design.Plugin
{
    /// <summary>
    /// A NameControlProvider that lists all present NI-Sync resources.
    /// </summary>
    [Export(typeof(NameControlProvider))]
    public class NameControlProvider : EditorNameControlProviderBase
    {
        /// <summary>
        /// Null until the first call that needs it, then set once under the lock by
        /// InitializeHardwareManagerIfNeeded.
        /// </summary>
        private HardwareManager _hardwareManager;

        // Cached resource names per instance
        private readonly Dictionary<InstanceDataDictionary, List<string>> _resourceNames = new Dictionary<InstanceDataDictionary, List<string>>();
        /// <summary>
        /// Guards _resourceNames and the lazy setup of _hardwareManager; the event handlers also
        /// clear the cache under it.
        /// </summary>
        private readonly object _resourceLock = new object();

        public override async Task<IEnumerable<IONameControlResource>> GetResourcesAsync(InstanceDataDictionary instanceData, INameControlTarget target)
        {
            // Waits for the manager's current full refresh, so the list is built only after that
            // refresh has finished.
            await InitializeHardwareManagerIfNeeded();

            List<string> resourceNames;
            lock (_resourceLock)
            {
                _resourceNames.TryGetValue(instanceData, out resourceNames);
            }

            // The hardware query runs outside the lock so it does not block other callers; if two
            // callers build a list at once, the last write is the one kept.
            if (resourceNames == null)
            {
                resourceNames = _hardwareManager.GetAllItems(IsResourceNISync)
                    .Select(bag => GetResourceName(bag))
                    .OrderBy(name => name)
                    .ToList();

                lock (_resourceLock)
                {
                    _resourceNames[instanceData] = resourceNames;
                }
            }

            return resourceNames
                .OrderBy(r => r)
                .Select(r => new IONameControlResource("NI-Sync", true, null, r));
        }

        public override IEnumerable<string> SupportedUdrNamespaces
        {
            get
            {
                yield return niSyncRefnumConstants.Namespace;
            }
        }

        /// <summary>
        /// Starts a rescan only once the setup refresh has finished; while it is still running this
        /// call does nothing.
        /// </summary>
        public override void Refresh(InstanceDataDictionary instanceData, INameControlTarget target)
        {
            if (InitializeHardwareManagerIfNeeded().IsCompleted)
            {
                _hardwareManager.StartRefreshAll(false);
            }
        }

        /// <summary>
        /// Small maps to the 16x16 constant glyph; every other size uses the 24x24 control glyph.
        /// </summary>
        public override NineGridData GetIcon(InstanceDataDictionary instanceData, string selectedResource, NameControlIconSize iconSize, INameControlTarget target)
        {
            string iconPath = iconSize == NameControlIconSize.Small
                ? "Resources/iconxml/NISyncConstantGlyph_16x16.xml"
                : "Resources/iconxml/NISyncControlGlyph_24x24.xml";
            return NineGridData.FromUri(ResourceHelpers.MakeResourceUri(typeof(NameControlProvider), iconPath));
        }

        /// <summary>
        /// True whenever this instance has no cached list, which is the state before the first
        /// GetResourcesAsync call and after any cache clear.
        /// </summary>
        public override bool HaveResourcesChanged(InstanceDataDictionary instanceData, INameControlTarget target)
        {
            lock (_resourceLock)
            {
                return !_resourceNames.ContainsKey(instanceData);
            }
        }

        /// <summary>
        /// Drops the lists for every instance at once, but skips the clear while a full refresh is
        /// still running, leaving it to the RefreshAllComplete handler.
        /// </summary>
        private void ClearAllCachedResources()
        {
            lock (_resourceLock)
            {
                if (_hardwareManager.RefreshAllTask.IsCompleted)
                {
                    _resourceNames.Clear();
                }
            }
        }

        /// <summary>
        /// Under the lock, hooks the events and starts the first refresh only when no manager is
        /// set yet. It then returns the current refresh task, so callers can await it or check
        /// whether it has finished.
        /// </summary>
        private Task InitializeHardwareManagerIfNeeded()
        {
            lock (_resourceLock)
            {
                if (_hardwareManager == null)
                {
                    _hardwareManager = HardwareManager.LocalInstance;
                    _hardwareManager.RefreshAllComplete += HardwareManager_RefreshAllComplete;
                    _hardwareManager.ItemAdded += HardwareManager_ItemAddedOrRemoved;
                    _hardwareManager.ItemRemoved += HardwareManager_ItemAddedOrRemoved;
                    _hardwareManager.ItemChanged += HardwareManager_ItemChanged;
                    _hardwareManager.StartRefreshAll(true);
                }
                return _hardwareManager.RefreshAllTask;
            }
        }

        private void HardwareManager_RefreshAllComplete(object sender, EventArgs args)
        {
            ClearAllCachedResources();
        }

        private void HardwareManager_ItemAddedOrRemoved(object sender, HardwareItemEventArgs args)
        {
            if (IsResourceNISync(args.Item))
            {
                ClearAllCachedResources();
            }
        }

        /// <summary>
        /// Only a name change on an NI-Sync item affects the cache; other property changes keep the
        /// cached lists.
        /// </summary>
        private void HardwareManager_ItemChanged(object sender, HardwareItemChangedEventArgs args)
        {
            if (IsResourceNISync(args.Item) && GetResourceName(args.Item) != GetResourceName(args.OldItem))
            {
                ClearAllCachedResources();
            }
        }

        /// <summary>
        /// True only for one of the five listed model numbers with status Present or Unknown; a
        /// missing model number defaults to 0 and gives false.
        /// </summary>
        private static bool IsResourceNISync(IReadOnlyPropertyBag bag)
        {
            uint modelNumber = (uint)bag.GetPropertyOrDefault(AttributeTag.ModelNumber, 0);
            var presentStatus = (IsPresentStatus)bag.GetPropertyOrDefault(AttributeTag.IsPresentStatus, 0).Value;

            switch (modelNumber)
            {
                case 29435:
                case 29701:
                case 29702:
                case 30181:
                case 30182:
                    return presentStatus == IsPresentStatus.Present || presentStatus == IsPresentStatus.Unknown;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Prefers the user alias and falls back to the driver item name when the alias is null or
        /// empty; for example, an item with no alias is listed under its item name.
        /// </summary>
        private static string GetResourceName(IReadOnlyPropertyBag bag)
        {
            SysProperty alias = bag.GetPropertyOrDefault(AttributeTag.DriverUserAlias0, string.Empty);
            return (string)(!string.IsNullOrEmpty((string)alias) ? alias : bag.GetProperty(AttributeTag.DriverItemName0));
        }
    }
}
