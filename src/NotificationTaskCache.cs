/*
 * Holds notification tasks in one shared cache object and defines NotificationCache, the
 * serializable snapshot of an INotificationTask that the cache stores under a long key. Callers
 * reach the cache only through Instance, which creates it on first access under a lock.
 */
using System;
using Obravel.Cache.Base;
using System.Collections.Generic;
using Obravel.Notification.Common.Interfaces;
using Obravel.Notification.Common.Types;

namespace Obravel.Notification.CAL
{
    public class NotificationTaskCache : BaseCache<long, NotificationCache>
    {
        /// <summary>
        /// We are going for double-check lazy initialization here... this first check isn't thread safe
        /// but only an optimization and will later be locked upon.  Since instance is only ever
        /// transitioning from null to not-null, we're OK
        /// </summary>
        private static NotificationTaskCache _instance = null;
        protected override byte Key { get { return 5; } }
        
        private static readonly object LockObject = new object();
        /// <summary>
        /// The first caller to pass the inner check creates and returns the instance. Every later
        /// call, and any thread that waited on the lock, finds it set and returns the stored one.
        /// </summary>
        public static NotificationTaskCache Instance
        {
            get
            {
                if (null == _instance)
                {
                    lock (LockObject)
                    {
                        if (null == _instance)
                        {
                            return _instance = new NotificationTaskCache();
                        }
                    }
                }

                return _instance;
            }
        }
    }
    
    [Serializable]
    public class NotificationCache : INotificationTask
    {
        public long Id { get; set; }

        public TaskStatusType StatusType { get; set; }
        
        public byte[] Filter { get; set; }

        public int? StartAt { get; set; }

        public int? ExpireAt { get; set; }

        public int UpdateAt { get; set; }

        public NotificationType Type { get; set; }

        public Dictionary<int, int> RewardDictionary { get; set; }
        
        public Dictionary<byte, string> TitleDictionary { get; }

        public Dictionary<byte, string> MessageDictionary { get; }

        public void Init()
        {
        }

        public NotificationCache()
        {
        }

        /// <summary>
        /// Copies each member of the source task. Filter and the three dictionaries are reference
        /// types, so the snapshot shares them with the source rather than holding copies, and later
        /// changes to them show through.
        /// </summary>
        public NotificationCache(INotificationTask notificationTask)
        {
            Id = notificationTask.Id;
            StatusType = notificationTask.StatusType;
            Filter = notificationTask.Filter;
            StartAt = notificationTask.StartAt;
            ExpireAt = notificationTask.ExpireAt;
            UpdateAt = notificationTask.UpdateAt;
            Type = notificationTask.Type;
            RewardDictionary = notificationTask.RewardDictionary;
            // TitleDictionary and MessageDictionary have no setter, so this constructor is the
            // only place they get values; the parameterless constructor leaves both null.
            TitleDictionary = notificationTask.TitleDictionary;
            MessageDictionary = notificationTask.MessageDictionary;
        }
    }
}
