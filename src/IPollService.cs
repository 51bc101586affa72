/*
 * Declares the asynchronous contract for saving, paging, finding and deleting poll entities; every
 * member except the single-poll delete takes an application id alongside the poll or query
 * arguments.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Poll.Business
{
    public interface IPollService
    {
        Task<PollEntity> SaveAsync(Guid applicationId, PollEntity pollEntity, RequestUser actor);
        Task<Pagination<PollEntity>> GetAllAsync(Guid applicationId, PollQueryModel queryModel);
        Task<PollEntity?> FindAsync(Guid applicationId, Guid id);
        Task<PollEntity?> DeleteAsync(Guid id);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
