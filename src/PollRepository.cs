/*
 * Stores and queries polls in the Entity Framework Core communication context. Lookup and single
 * deletion work by id alone, while batch deletion, saving and listing are limited to one
 * application. Listing builds its filters in BuildQueryExpression, picks a sort string in
 * BuildSortExpression and pages through the framework's GetPagedAsync extension. SaveAsync and a
 * failed batch delete clear the change tracker, which discards anything tracked on the shared
 * context before the call.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.DB.Extensions;
using GALREVAN.RatingService.Models.Polls;
using System.Linq.Expressions;

namespace GALREVAN.Poll.Business
{
    public class PollRepository : IPollRepository
    {
        private readonly CommunicationDbContext _dbContext;
        public PollRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<PollEntity> DeleteAsync(Guid id)
        {
            // A missing id throws ArgumentException with the not-found key before anything is
            // saved.
            var poll = await FindAsync(id);
            if (poll != null)
            {
                _dbContext.Polls.Remove(poll);
            }
            else
            {
                throw new ArgumentException(IPollRepository.Message_NotFound);
            }
            await _dbContext.SaveChangesAsync();
            return poll;
        }

        /// <summary>
        /// All removals go through one SaveChanges inside a transaction; if any id is missing in
        /// this application, nothing is deleted and the error is rethrown as an ArgumentException
        /// that carries only the original message.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                foreach (var id in deleteIds)
                {
                    var poll = await _dbContext.Polls.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.Id == id);
                    if (poll == null) throw new ArgumentException(IPollRepository.Message_NotFound);
                    _dbContext.Polls.Remove(poll);
                }
                await _dbContext.SaveChangesAsync();
                transaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Drops the pending removals so a later save on this context does not apply them;
                // the transaction is never committed on this path and is disposed by the using
                // declaration.
                _dbContext.ChangeTracker.Clear();
                throw new ArgumentException(ex.Message);
            }
        }
        public async Task<PollEntity?> FindAsync(Guid id)
        {
            return await _dbContext.Polls.FirstOrDefaultAsync(p => p.Id == id);
        }


        public async Task<Pagination<PollEntity>> GetAllAsync(Guid applicationId, PollQueryModel queryModel)
        {
            var baseQuery = BuildQueryExpression(applicationId, queryModel);
            var sortExpression = BuildSortExpression(queryModel);
            // BuildQueryExpression runs first and defaults PageSize to 20 and CurrentPage to 1, so
            // both have values by this line.
            var result = await baseQuery.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sortExpression);

            return result;
        }

        public async Task<PollEntity> SaveAsync(Guid applicationId, PollEntity pollEntity, RequestUser actor)
        {
            // An empty Id, or an Id not found in this application, leads to an insert under a
            // newly generated Id, so a caller cannot choose the key of a new poll.
            PollEntity? exist = null;
            if (pollEntity.Id != Guid.Empty)
            {
                // Read without tracking, so that this instance can be attached by Update below.
                exist = await _dbContext.Polls.Where(x => x.Id == pollEntity.Id && x.ApplicationId == applicationId).AsNoTracking().FirstOrDefaultAsync();

            }
            // Clearing the tracker removes any instance with the same key tracked earlier, which
            // would otherwise clash with the Add or Update below.
            _dbContext.ChangeTracker.Clear();
            if (exist == null)
            {
                exist = pollEntity;
                exist.Id = Guid.NewGuid();
                exist.ApplicationId = applicationId;
                // Timestamps use the server's local time.
                exist.CreatedOnDate = DateTime.Now;
                exist.CreatedByUserId = actor.UserId;
                exist.LastModifiedOnDate = DateTime.Now;
                exist.LastModifiedByUserId = actor.UserId;
                _dbContext.Polls.Add(exist);
            }
            else
            {
                // The stored row keeps its ApplicationId and creation fields; only the fields
                // assigned here come from the input.
                exist.Code = pollEntity.Code;
                exist.Name = pollEntity.Name;
                exist.Title = pollEntity.Title;
                exist.Type = pollEntity.Type;
                exist.StartDate = pollEntity.StartDate;
                exist.EndDate = pollEntity.EndDate;
                exist.IsActive = pollEntity.IsActive;
                exist.ObjectId = pollEntity.ObjectId;
                exist.PollType = pollEntity.PollType;
                exist.MaxNumberOfChoice = pollEntity.MaxNumberOfChoice;
                exist.ChoiceObjs = pollEntity.ChoiceObjs;
                exist.MetadataObj = pollEntity.MetadataObj;
                exist.LastModifiedOnDate = DateTime.Now;
                exist.LastModifiedByUserId = actor.UserId;
                // Update attaches the untracked entity and marks all of its properties as
                // modified.
                _dbContext.Polls.Update(exist);
            }
            await _dbContext.SaveChangesAsync();
            return exist;
        }

        protected virtual IQueryable<PollEntity> BuildQueryExpression(Guid applicationId, PollQueryModel queryModel)
        {
            var baseQuery = _dbContext.Polls.Where(q => q.ApplicationId == applicationId);

            // Defaults are written onto the caller's query model itself, and GetAllAsync depends
            // on that.
            queryModel.PageSize ??= 20;
            queryModel.CurrentPage ??= 1;

            // Search terms are combined with OR: a poll matches if its ChoiceJson contains any
            // term, with both sides lowercased, so the term 'Blue' matches JSON that contains
            // 'BLUE'.
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                var pred = LinqKit.PredicateBuilder.New<PollEntity>();
                foreach (var element in queryModel.ListTextSearch)
                {
                    pred = pred.Or(x => x.ChoiceJson.ToLower().Contains(element.ToLower()));
                }
                baseQuery = baseQuery.Where(pred);
            }

            // The ObjectId filter is skipped when no ObjectId or an empty Guid is given.
            if (queryModel.ObjectId != default && queryModel.ObjectId != Guid.Empty)
            {
                baseQuery = baseQuery.Where(q => q.ObjectId.Equals(queryModel.ObjectId));
            }

            if (queryModel.IsActive != null)
            {
                baseQuery = baseQuery.Where(q => q.IsActive == queryModel.IsActive);
            }
            if (queryModel.Type != null && queryModel.Type != string.Empty)
            {
                baseQuery = baseQuery.Where(q => q.Type == queryModel.Type);
            }
            // Date bounds keep polls whose start and end both lie within the range, and a null
            // date always passes; with FromDate day 10 and ToDate day 20, a poll from day 12 to
            // day 18 is kept, but one from day 5 to day 15 is dropped because it starts before
            // FromDate.
            if (queryModel.FromDate != null)
            {
                baseQuery = baseQuery.Where(q => q.StartDate >= queryModel.FromDate.Value || q.StartDate == null);
                baseQuery = baseQuery.Where(q => q.EndDate >= queryModel.FromDate.Value || q.EndDate == null);
            }
            if (queryModel.ToDate != null)
            {
                baseQuery = baseQuery.Where(q => q.StartDate <= queryModel.ToDate.Value || q.StartDate == null);
                baseQuery = baseQuery.Where(q => q.EndDate <= queryModel.ToDate.Value || q.EndDate == null);
            }
            return baseQuery;
        }

        protected virtual string BuildSortExpression(PaginationRequest queryModel)
        {
            // A blank or whitespace Sort falls back to '-CreatedOnDate'; any other value goes
            // through QueryUtils.FormatSortInput.
            return string.IsNullOrWhiteSpace(queryModel.Sort) ? "-CreatedOnDate" : QueryUtils.FormatSortInput(queryModel.Sort);
        }
    }
}
