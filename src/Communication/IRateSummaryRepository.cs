/*
 * Finds one object's rating summary within an application, or null when there is none.
 */
using GALREVAN.Communication.Entities;

namespace GALREVAN.Communication.Business
{
    public interface IRateSummaryRepository
    {
        Task<RateSummaryEntity?> FindByObjectIdAsync(Guid applicationId, Guid objectId);
    }
}
