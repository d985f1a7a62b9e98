/*
 * Checks NotificationTaskCacheService.UpdateCache against an in-memory client, whose Stored keys
 * show afterward what was written and what was removed. One test runs a mixed batch and checks the
 * count, the log text, the stored entries and the version. The other checks an empty list and a
 * write that fails partway through.
 */
using System.Collections.Generic;
using System.Linq;
using Enyim.Caching;
using Enyim.Caching.Memcached;
using Obravel.Notification.CAL;
using Obravel.Notification.CAL.Services;
using Obravel.Notification.Common.Interfaces;
using Obravel.Notification.Common.Types;
using Xunit;

namespace Tests
{
    public class NotificationTaskCacheServiceTests
    {
        /// <summary>
        /// Holds what was stored, in memcached's place; a write to FailKey fails.
        /// </summary>
        private class MemoryClient : IMemcachedClient
        {
            public readonly Dictionary<string, object> Stored = new Dictionary<string, object>();
            public string FailKey;

            public bool Store(StoreMode mode, string key, object value)
            {
                // The value is returned before anything is stored, so a failed key never appears
                // in Stored.
                if (key == FailKey) return false;
                Stored[key] = value;
                return true;
            }

            public bool Remove(string key)
            {
                // Returns false for a key that isn't held, as memcached's delete does for a
                // missing key.
                return Stored.Remove(key);
            }
        }

        private static INotificationTask Task(long id, TaskStatusType status, int updateAt)
        {
            return new NotificationCache { Id = id, StatusType = status, UpdateAt = updateAt };
        }

        [Fact]
        public void UpdateCache_WritesActiveAndExpired_RemovesDeleted_MovesVersion()
        {
            var client = new MemoryClient();
            // Seeds an entry for Deleted task 3, so its removal can be seen; Deleted task 4 has no
            // entry.
            client.Stored["5:3"] = "old";
            var tasks = new List<INotificationTask>
            {
                Task(1, TaskStatusType.Using, 90),
                Task(2, TaskStatusType.Expire, 110),
                Task(3, TaskStatusType.Deleted, 80),
                Task(4, TaskStatusType.Deleted, 80),
                Task(6, TaskStatusType.Wait, 130)
            };

            Assert.True(NotificationTaskCacheService.UpdateCache(tasks, out var count, client, 100, out var logs));

            // The count is 5, every task passed in, even though only two are written.
            Assert.Equal(5, count);
            Assert.Equal("Id:1, Type:0 \nId:2, Type:0 \n", logs);
            // The keys show that 5:3 was removed, that the missing entry for task 4 did not make
            // the call fail, and that Wait task 6 was not written.
            Assert.Equal(new[] { "5:1", "5:2", "5:version" }, client.Stored.Keys.OrderBy(k => k));
            var stored = Assert.IsType<NotificationCache>(client.Stored["5:2"]);
            // The stored object is a different instance from the task that was passed in.
            Assert.NotSame(tasks[1], stored);
            Assert.Equal(TaskStatusType.Expire, stored.StatusType);
            // The version is 130, the highest UpdateAt in the batch, taken from the Wait task.
            Assert.Equal(130, client.Stored["5:version"]);
        }

        [Fact]
        public void UpdateCache_FailsOnEmptyList_AndStopsAtFailedWriteWithoutVersion()
        {
            var client = new MemoryClient { FailKey = "5:2" };
            Assert.False(NotificationTaskCacheService.UpdateCache(new List<INotificationTask>(), out var count, client, 0, out _));
            Assert.Equal(0, count);

            var tasks = new List<INotificationTask>
            {
                Task(1, TaskStatusType.Using, 10),
                Task(2, TaskStatusType.Using, 20),
                Task(3, TaskStatusType.Using, 30)
            };

            Assert.False(NotificationTaskCacheService.UpdateCache(tasks, out _, client, 0, out _));
            // Only task 1 is written: the failed write of task 2 stops the batch before task 3 and
            // before the version key.
            Assert.Equal(new[] { "5:1" }, client.Stored.Keys);
        }
    }
}
