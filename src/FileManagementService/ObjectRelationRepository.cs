/*
 * Starts from the shared context's object relations, always scoped to the given application, and
 * adds a Where for each filter that is set. The paging extension then counts every match and
 * returns one page, newest publish time first.
 */
using GALREVAN.Communication.DB;
using GALREVAN.FileManagementService.Models;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.DB.Extensions;

namespace GALREVAN.FileManagementService.Business.ObjectRelations
{
    public class ObjectRelationRepository : IObjectRelationRepository
    {
        private readonly CommunicationDbContext _dbContext;

        public ObjectRelationRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<Pagination<ObjectRelationEntity>> GetAllAsync(Guid applicationId, ObjectRelationQueryModel queryModel)
        {
            var query = _dbContext.ObjectRelations.Where(x => x.ApplicationId == applicationId);
            // A null list skips this filter, while an empty list matches nothing.
            if (queryModel.PrimaryIds != null)
            {
                query = query.Where(x => queryModel.PrimaryIds.Contains(x.PrimaryId!));
            }
            if (queryModel.PublishOnDateFrom != null)
            {
                // Both date bounds are inclusive, so setting From and To to the same instant
                // matches rows published at exactly that time.
                query = query.Where(x => x.PublishOnDate >= queryModel.PublishOnDateFrom);
            }
            if (queryModel.PublishOnDateTo != null)
            {
                query = query.Where(x => x.PublishOnDate <= queryModel.PublishOnDateTo);
            }
            // Defaults to page 1 of 20, so with 25 matches Items holds 20 and TotalRecords is 25.
            return await query.GetPagedAsync(queryModel.CurrentPage ?? 1, queryModel.PageSize ?? 20, "-PublishOnDate");
        }
    }
}
