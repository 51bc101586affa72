/*
 * Returns one page of an application's object relations, narrowed by the query model's filters.
 */
using GALREVAN.FileManagementService.Models;
using GALREVAN.Framework.Business;

namespace GALREVAN.FileManagementService.Business.ObjectRelations
{
    public interface IObjectRelationRepository
    {
        Task<Pagination<ObjectRelationEntity>> GetAllAsync(Guid applicationId, ObjectRelationQueryModel queryModel);
    }
}
