/*
 * Stages of a pickup order; EF Core stores them as integers, so the member order matters.
 */
namespace Valsadex.Domain.Models
{
    public enum PickupOrderStatus
    {
        Created,
        Unhandled,
        Assigned,
        WAITING,
        IN_PROGRESS,
        PickedUp,
        CustomerCancelled,
        CancelledByPickupUser,
        CancelledByCompanyAdmin,
        SuperUserCancelled
    }
}
