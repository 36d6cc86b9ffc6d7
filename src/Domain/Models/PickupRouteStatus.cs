/*
 * Stages of a pickup route, from open to completed.
 */
namespace Valsadex.Domain.Models
{
    public enum PickupRouteStatus
    {
        OPEN,
        Planned,
        InProgress,
        Completed
    }
}
