/*
 * Paging and sort input; each null leaves the choice to the receiving method's defaults.
 */
namespace GALREVAN.Framework.Business
{
    public class PaginationRequest
    {
        public int? CurrentPage { get; set; }
        public int? PageSize { get; set; }
        public string? Sort { get; set; }
    }
}
