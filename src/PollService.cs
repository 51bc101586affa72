/*
 * Forwards poll operations to the repository and adds only an application check on lookup.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Poll.Business
{
    public class PollService : IPollService
    {
        protected readonly IPollRepository _pollRepository;

        public PollService(IPollRepository pollRepository)
        {
            _pollRepository = pollRepository;
        }

        /// <summary>
        /// Although the return type is nullable, a missing poll makes the repository throw
        /// ArgumentException rather than return null.
        /// </summary>
        public async Task<PollEntity?> DeleteAsync(Guid id)
        {
            return await _pollRepository.DeleteAsync(id);
        }

        public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _pollRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        /// <summary>
        /// The repository looks up by id alone, so a poll that belongs to another application is
        /// reported as absent, returning null just as for a missing poll.
        /// </summary>
        public async Task<PollEntity?> FindAsync(Guid applicationId, Guid id)
        {
            var item = await _pollRepository.FindAsync(id);

            if (item == null) return null;
            if (item.ApplicationId != applicationId) return null;
            return item;
        }

        public async Task<Pagination<PollEntity>> GetAllAsync(Guid applicationId, PollQueryModel queryModel)
        {
            return await _pollRepository.GetAllAsync(applicationId, queryModel);
        }

        /// <summary>
        /// The repository decides between insert and update from the entity's Id and this
        /// applicationId.
        /// </summary>
        public async Task<PollEntity> SaveAsync(Guid applicationId, PollEntity pollEntity, RequestUser actor)
        {
            return await _pollRepository.SaveAsync(applicationId, pollEntity, actor);
        }
    }
}
