/*
 * An enum with no named members, so its values print as numbers.
 */
namespace Obravel.Notification.Common.Types
{
    public enum NotificationType
    {
    }
}
