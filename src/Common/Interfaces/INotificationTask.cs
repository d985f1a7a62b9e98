/*
 * Describes a notification task: Id, status, an optional start and expiry, UpdateAt, a type, and
 * reward, title and message dictionaries, plus an Init method.
 */
using System.Collections.Generic;
using Obravel.Notification.Common.Types;

namespace Obravel.Notification.Common.Interfaces
{
    public interface INotificationTask
    {
        long Id { get; }

        TaskStatusType StatusType { get; }

        byte[] Filter { get; }

        int? StartAt { get; }

        int? ExpireAt { get; }

        int UpdateAt { get; }

        NotificationType Type { get; }

        Dictionary<int, int> RewardDictionary { get; }

        Dictionary<byte, string> TitleDictionary { get; }

        Dictionary<byte, string> MessageDictionary { get; }

        void Init();
    }
}
