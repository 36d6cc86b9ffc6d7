/*
 * Who reported an order issue; this decides the order's resulting status.
 */
namespace Valsadex.Domain.Models
{
    public enum IssueMssageSenderType
    {
        User,
        PickupUser,
        CompanyAdmin,
        SuperUser
    }
}
