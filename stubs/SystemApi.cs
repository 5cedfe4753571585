// Stand-in for NI's System API: this machine's hardware database, held in memory, with only what the niSync plug-in and its example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NationalInstruments.SystemApi
{
    public enum AttributeTag
    {
        ModelNumber,
        IsPresentStatus,
        DriverUserAlias0,
        DriverItemName0
    }

    public class SysProperty(object value)
    {
        public object Value { get; } = value;

        public static explicit operator uint(SysProperty property) => Convert.ToUInt32(property.Value);

        public static explicit operator string(SysProperty property) => (string)property.Value;
    }

    public interface IReadOnlyPropertyBag
    {
        SysProperty GetProperty(AttributeTag tag);
        SysProperty GetPropertyOrDefault(AttributeTag tag, object defaultValue);
    }

    public class PropertyBag : Dictionary<AttributeTag, object>, IReadOnlyPropertyBag
    {
        public SysProperty GetProperty(AttributeTag tag) => new SysProperty(this[tag]);

        public SysProperty GetPropertyOrDefault(AttributeTag tag, object defaultValue) => new SysProperty(TryGetValue(tag, out var value) ? value : defaultValue);
    }
}

namespace NationalInstruments.SystemApi.Hardware
{
    public enum IsPresentStatus
    {
        Unknown,
        Present,
        NotPresent
    }

    public class HardwareItemEventArgs(IReadOnlyPropertyBag item) : EventArgs
    {
        public IReadOnlyPropertyBag Item { get; } = item;
    }

    public class HardwareItemChangedEventArgs(IReadOnlyPropertyBag item, IReadOnlyPropertyBag oldItem) : HardwareItemEventArgs(item)
    {
        public IReadOnlyPropertyBag OldItem { get; } = oldItem;
    }

    public class HardwareManager
    {
        private readonly List<IReadOnlyPropertyBag> _items = new();

        public static HardwareManager LocalInstance { get; } = new HardwareManager();

        public event EventHandler RefreshAllComplete;
        public event EventHandler<HardwareItemEventArgs> ItemAdded, ItemRemoved;
        public event EventHandler<HardwareItemChangedEventArgs> ItemChanged;

        public Task RefreshAllTask { get; private set; }

        public IEnumerable<IReadOnlyPropertyBag> GetAllItems(Func<IReadOnlyPropertyBag, bool> filter) => _items.Where(filter).ToList();

        public void StartRefreshAll(bool clearCache)
        {
            RefreshAllTask = Task.CompletedTask;
            RefreshAllComplete?.Invoke(this, EventArgs.Empty);
        }

        public void AddItem(IReadOnlyPropertyBag item)
        {
            _items.Add(item);
            ItemAdded?.Invoke(this, new HardwareItemEventArgs(item));
        }

        public void RemoveItem(IReadOnlyPropertyBag item)
        {
            _items.Remove(item);
            ItemRemoved?.Invoke(this, new HardwareItemEventArgs(item));
        }

        public void ChangeItem(IReadOnlyPropertyBag oldItem, IReadOnlyPropertyBag newItem)
        {
            _items[_items.IndexOf(oldItem)] = newItem;
            ItemChanged?.Invoke(this, new HardwareItemChangedEventArgs(newItem, oldItem));
        }
    }
}
