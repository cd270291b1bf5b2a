/*
 * Base class for notifying objects whose properties are persisted through an IStorageContext, with
 * an in-memory cache keyed by the calling property name. RestoreProperty loads a value once,
 * falling back to a default, and serves later reads from the cache. StoreProperty writes through
 * to storage and raises a property change only when the value differs from the cached one. Both
 * work under one lock, except for the notification.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LORDATRA.NetExtension.Misc
{
    public abstract class StorableNotificationObject : NotificationObject
    {
        private readonly Dictionary<string, object> _cachedPropertyValues = new Dictionary<string, object>();
        private readonly object _lock = new object();

        protected IStorageContext StorageContext { get; }

        protected StorableNotificationObject(IStorageContext storageContext)
        {
            StorageContext = storageContext;
        }

        protected StorableNotificationObject(Func<StorableNotificationObject, IStorageContext> storageContextFunc)
        {
            // The factory receives this before StorageContext is assigned, so it must not call
            // members that use StorageContext.
            StorageContext = storageContextFunc(this);
        }

        protected T RestoreProperty<T>(T defaultValue, [CallerMemberName] string propertyName = "")
        {
            lock (_lock)
            {
                // The cache is keyed by name alone, so a property must always be read with the
                // same T or this cast throws InvalidCastException.
                if (_cachedPropertyValues.TryGetValue(propertyName, out object value))
                {
                    return (T) value;
                }

                if (!StorageContext.GetValue(propertyName, out T restoredValue))
                {
                    restoredValue = defaultValue;
                }

                // The default is cached too, so storage is asked at most once per name.
                _cachedPropertyValues[propertyName] = restoredValue;

                return restoredValue;
            }
        }

        protected bool StoreProperty<T>(T value, [CallerMemberName] string propertyName = "")
        {
            lock (_lock)
            {
                bool isModified = true;

                // A name that was never cached counts as modified, so its first store always
                // writes and notifies, even if storage already holds that value.
                if (_cachedPropertyValues.TryGetValue(propertyName, out object lastValue))
                {
                    isModified = !Equals(lastValue, value);
                }

                if (!isModified)
                {
                    return false;
                }

                _cachedPropertyValues[propertyName] = value;

                StorageContext.Store(propertyName, value);
            }

            // Runs after the lock is released, so handlers can read properties back without
            // waiting on this object's lock.
            RaisePropertyChanged(propertyName);

            return true;
        }
    }
}
