/*
 * Builds three NotificationCache tasks in the Using, Expire and Deleted states with UpdateAt
 * values around 100. It passes them to NotificationTaskCacheService.UpdateCache together with a
 * MemcachedClient for the chosen server, then prints the result flag, the count and the log text.
 */
using System;
using System.Collections.Generic;
using Enyim.Caching;
using Obravel.Notification.CAL;
using Obravel.Notification.CAL.Services;
using Obravel.Notification.Common.Interfaces;
using Obravel.Notification.Common.Types;

namespace Example
{
    /// <summary>
    /// Writes three tasks to the memcached server at the given host and port (default
    /// localhost 11211) and prints what UpdateCache returns.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = args.Length > 0 ? args[0] : "localhost";
            // int.Parse throws FormatException when the second argument is not a number.
            var port = args.Length > 1 ? int.Parse(args[1]) : 11211;
            var tasks = new List<INotificationTask>
            {
                new NotificationCache { Id = 1, StatusType = TaskStatusType.Using, UpdateAt = 110 },
                new NotificationCache { Id = 2, StatusType = TaskStatusType.Expire, UpdateAt = 120 },
                new NotificationCache { Id = 3, StatusType = TaskStatusType.Deleted, UpdateAt = 90 }
            };
            // If the server can't be reached, each client call gets no reply, so its Store and
            // Remove return false.
            var result = NotificationTaskCacheService.UpdateCache(tasks, out var count, new MemcachedClient(host, port), 100, out var logs);
            Console.WriteLine($"Result: {result}, count: {count}");
            Console.Write(logs);
        }
    }
}
