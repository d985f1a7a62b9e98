/*
 * Pushes batches of notification tasks into the shared task cache as NotificationCache snapshots,
 * then records a cache version equal to the newest UpdateAt seen.
 */
using System;
using Enyim.Caching;
using System.Linq;
using System.Collections.Generic;
using Obravel.Notification.Common.Interfaces;
using Obravel.Notification.Common.Types;

namespace Obravel.Notification.CAL.Services
{
    public static class NotificationTaskCacheService
    {
        public static bool UpdateCache(IList<INotificationTask> notificationTasks, out int count, IMemcachedClient cacheClient, int lastCacheUpdate, out string logs)
        {
            logs = "";
            count = 0;
            // An empty batch returns false with count 0 and leaves the version untouched.
            if (notificationTasks.Count == 0) return false;
            var updateTime = lastCacheUpdate;
            foreach (var notificationTask in notificationTasks)
            {
                switch (notificationTask.StatusType)
                {
                    case TaskStatusType.Using:
                    case TaskStatusType.Expire:
                        notificationTask.Init();
                        logs += $"Id:{notificationTask.Id}, Type:{notificationTask.Type} \n";
                        // Any failed write or removal returns false at once, so count holds only
                        // the tasks handled before it and SetVersion is skipped.
                        if (!NotificationTaskCache.Instance.TryUpdate(notificationTask.Id, new NotificationCache(notificationTask), cacheClient))
                            return false;
                        break;
                    case TaskStatusType.Deleted:
                        if (!NotificationTaskCache.Instance.Remove(notificationTask.Id, cacheClient, true))
                            return false;
                        break;
                }

                // Statuses other than the three handled are still counted and still advance the
                // version. Example: lastCacheUpdate 100 and UpdateAt values 90 and 150 give
                // version 150.
                ++count;
                updateTime = Math.Max(updateTime, notificationTask.UpdateAt);
            }

            NotificationTaskCache.Instance.SetVersion(cacheClient, updateTime);
            return true;
        }

        private static bool ResetCache(Dictionary<long, INotificationTask> notificationTaskDictionary, out int count)
        {
            // Starts at 0, so an empty dictionary yields version 0. Init runs on every task before
            // the snapshots are built.
            var updateTime = 0;
            foreach (var item in notificationTaskDictionary)
            {
                item.Value.Init();
                updateTime = Math.Max(updateTime, item.Value.UpdateAt);
            }

            IDictionary<long, NotificationCache> dictionary = notificationTaskDictionary.ToDictionary(x => x.Key, x => new NotificationCache(x.Value));
            return NotificationTaskCache.Instance.TryUpdate(dictionary, updateTime, out count);
        }
    }
}
