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

    public class SysProperty
    {
        public SysProperty(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public static explicit operator uint(SysProperty property)
        {
            return Convert.ToUInt32(property.Value);
        }

        public static explicit operator string(SysProperty property)
        {
            return (string)property.Value;
        }
    }

    public interface IReadOnlyPropertyBag
    {
        SysProperty GetProperty(AttributeTag tag);
        SysProperty GetPropertyOrDefault(AttributeTag tag, object defaultValue);
    }

    public class PropertyBag : Dictionary<AttributeTag, object>, IReadOnlyPropertyBag
    {
        public SysProperty GetProperty(AttributeTag tag)
        {
            return new SysProperty(this[tag]);
        }

        public SysProperty GetPropertyOrDefault(AttributeTag tag, object defaultValue)
        {
            return new SysProperty(TryGetValue(tag, out var value) ? value : defaultValue);
        }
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

    public class HardwareItemEventArgs : EventArgs
    {
        public HardwareItemEventArgs(IReadOnlyPropertyBag item)
        {
            Item = item;
        }

        public IReadOnlyPropertyBag Item { get; }
    }

    public class HardwareItemChangedEventArgs : HardwareItemEventArgs
    {
        public HardwareItemChangedEventArgs(IReadOnlyPropertyBag item, IReadOnlyPropertyBag oldItem) : base(item)
        {
            OldItem = oldItem;
        }

        public IReadOnlyPropertyBag OldItem { get; }
    }

    public class HardwareManager
    {
        private readonly List<IReadOnlyPropertyBag> _items = new List<IReadOnlyPropertyBag>();

        public static HardwareManager LocalInstance { get; } = new HardwareManager();

        public event EventHandler RefreshAllComplete;
        public event EventHandler<HardwareItemEventArgs> ItemAdded;
        public event EventHandler<HardwareItemEventArgs> ItemRemoved;
        public event EventHandler<HardwareItemChangedEventArgs> ItemChanged;

        public Task RefreshAllTask { get; private set; }

        public IEnumerable<IReadOnlyPropertyBag> GetAllItems(Func<IReadOnlyPropertyBag, bool> filter)
        {
            return _items.Where(filter).ToList();
        }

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
