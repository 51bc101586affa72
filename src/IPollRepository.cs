/*
 * Declares the storage contract for polls: saving within an application on behalf of a user, paged
 * listing, lookup by id, single deletion and batch deletion.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Poll.Business
{
    public interface IPollRepository
    {
        /// <summary>
        /// PollRepository uses this as the message of the ArgumentException it throws when a poll
        /// to delete is missing.
        /// </summary>
        public const string Message_NotFound = "PollNotFound";
        Task<PollEntity> SaveAsync(Guid applicationId, PollEntity pollEntity, RequestUser actor);
        Task<Pagination<PollEntity>> GetAllAsync(Guid applicationId, PollQueryModel queryModel);
        Task<PollEntity?> FindAsync(Guid id);
        Task<PollEntity> DeleteAsync(Guid id);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
