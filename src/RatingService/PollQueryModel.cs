/*
 * Poll list filters, on top of paging; the tests expect text terms to match choice names
 * regardless of case, with any one term enough.
 */
using GALREVAN.Framework.Business;

namespace GALREVAN.RatingService.Models.Polls
{
    public class PollQueryModel : PaginationRequest
    {
        public List<string>? ListTextSearch { get; set; }
        public Guid? ObjectId { get; set; }
        public bool? IsActive { get; set; }
        public string? Type { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
