/*
 * Lists the four task states; Wait, declared first, is the default.
 */
namespace Obravel.Notification.Common.Types
{
    public enum TaskStatusType
    {
        Wait,
        Using,
        Expire,
        Deleted
    }
}
