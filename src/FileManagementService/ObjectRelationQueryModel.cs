/*
 * Filters for listing object relations, on top of paging; a null filter is left out of the query.
 */
using GALREVAN.Framework.Business;

namespace GALREVAN.FileManagementService.Models
{
    public class ObjectRelationQueryModel : PaginationRequest
    {
        public Guid ApplicationId { get; set; }
        public List<string>? PrimaryIds { get; set; }
        public DateTime? PublishOnDateFrom { get; set; }
        public DateTime? PublishOnDateTo { get; set; }
    }
}
